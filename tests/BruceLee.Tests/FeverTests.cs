/*
 * Drives the game through Game.Start and Game.Run text commands and checks the fever mode by
 * matching the printed "show" output, where each object appears as its path and its playing
 * animation in brackets. StartOnReady writes a JSON save to a temporary file, starts the game with
 * it and moves on to the Ready screen, so each test calls it before any other helper. Step, Up,
 * Last and Combo read one snapshot. PunchUntil, HitFever and HitFeverUntil loop over Step,
 * choosing each step's clicks from the previous snapshot. The output of a loop accumulates, so a
 * text counts wherever in the run it appeared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

public class FeverTests
{
    // A save past the help screens with 5000 coins, on the Ready screen; the potion needs round 1 played once.
    static void StartOnReady(bool roundOnePlayed, string seed = "9")
    {
        // Every value is a string, and helpData is itself JSON text serialized inside the save;
        // Enumerable.Range(1, 7) yields the keys help_1 through help_7.
        var prefs = new Dictionary<string, string> { ["pkCoin"] = "5000", ["pkDia"] = "15", ["seed"] = seed, ["checkFB"] = "1",
            ["playSound"] = "on", ["playMusic"] = "on", ["playVibrate"] = "on",
            ["helpData"] = JsonSerializer.Serialize(Enumerable.Range(1, 7).ToDictionary(i => "help_" + i, i => 0)) };
        // Without this key the save has no record of round one being played.
        if (roundOnePlayed) prefs["roundOnePlayed"] = "played";
        // GetTempFileName creates an empty file, which the next line overwrites with the save; the
        // file is left behind after the test.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, JsonSerializer.Serialize(prefs));
        Game.Start("--prefs", path);
        // The two seconds let the lobby come up before the click moves on to Ready.
        Game.Run("wait 2", "click GameController.LobbyToReady", "wait 1");
    }

    /// <summary>
    /// The clicks run first, then 0.05 s passes, so the returned snapshot is the state just after
    /// them; with no clicks a call only advances time.
    /// </summary>
    static string Step(params string[] clicks) => Game.Run(clicks.Append("wait 0.05").Append("show").ToArray());

    /// <summary>
    /// No closing bracket follows action_yes, so a double board's "[action_yes_double]" counts as
    /// raised too; side is the path prefix, e.g. "NPC" matches "NPCBoards/3 [action_yes".
    /// </summary>
    static bool Up(string shown, string side) => Regex.IsMatch(shown, side + @"Boards/\d \[action_yes");

    /// <summary>
    /// Searching right to left finds the latest value in accumulated output; with no match the
    /// group value is "".
    /// </summary>
    static string Last(string output, string pattern) => Regex.Match(output, pattern, RegexOptions.RightToLeft).Groups[1].Value;

    static int Combo(string shown, string ui)
    {
        // Below 10 there is no digit2 line, Last gives "" and the tens count as 0; with digit2 1
        // and digit1 3 the result is 13.
        string tens = Last(shown, ui + "/Root/Combo/digit2: (\\d)");
        return int.Parse(Last(shown, ui + "/Root/Combo/digit1: (\\d)")) + (tens == "" ? 0 : 10 * int.Parse(tens));
    }

    // Punches each breakable board of the normal game, after the delay, until the output holds the text.
    static string PunchUntil(string text, float delay = 0)
    {
        string all = "", shown = "";
        // At most 2000 steps of 0.05 s. A step clicks only if the previous snapshot showed a
        // raised NPC board, so the first step never clicks. The test passes a delay of 0.5 to get
        // a Good judgement.
        for (int i = 0; i < 2000 && !all.Contains(text); i++) all += shown = Step(Up(shown, "NPC") ? new[] { "wait " + delay, "click BruceLee.Attack" } : new string[0]);
        return all;
    }

    // Hits each raised fever board (both raised at once: both sides, the pair attack).
    static string HitFever(float seconds, string shown = "")
    {
        string all = "";
        // One step per 0.05 s, so 9 seconds is about 180 steps; float accumulation may add one.
        for (float t = 0; t < seconds; t += 0.05f)
        {
            var clicks = new List<string>();
            if (Up(shown, "Left")) clicks.Add("click BruceLeeFever.LeftAttack");
            if (Up(shown, "Right")) clicks.Add("click BruceLeeFever.RightAttack");
            // Both sides raised in the same snapshot means both clicks go into one Run, which is
            // how the pair attack is sent.
            all += shown = Step(clicks.ToArray());
        }
        return all;
    }

    // Hits each raised fever board, a step at a time, until the shown state is seen.
    static string HitFeverUntil(Func<string, bool> seen, int steps)
    {
        string shown = "";
        // Each try takes a fresh snapshot, steps once from it, and tests the result; when the
        // steps run out the last snapshot is returned anyway and the caller's assertions decide.
        for (int i = 0; i < steps && !seen(shown); i++) shown = HitFever(0.05f, Game.Run("show"));
        return shown;
    }

    [Fact]
    public void FullGaugeOpensTheFeverAndItsComboAndScoreGoBackToTheGame()
    {
        StartOnReady(false);
        // The three seconds cover the start of the round before punching.
        Game.Run("click Ready.StartGame", "wait 3");
        string game = PunchUntil("sound: fever");
        Assert.Contains("InGame/Root/FeverStart [fever_in]", game);
        // The fever glare is seen 0.55 s after the gauge filled.
        Assert.Contains("Glares/FeverGlare [glare]", Game.Run("wait 0.55", "show"));

        string fever = Game.Run("wait 0.5", "show");
        // The fever's total score must equal the last score the normal game printed, taken from
        // the accumulated output.
        Assert.Contains("FeverGame/Root/TotalScore: " + Last(game, @"InGame/Root/TotalScore: (\d+)"), fever);
        Assert.Equal(Combo(game, "InGame"), Combo(fever, "FeverGame"));
        // The fever scene enters at trainer 4, where this seed's first fever is reached; with the
        // potion it enters at trainer 1.
        Assert.Contains("FeverEnv/FeverNPCController/1/group0/4 [enter]", fever);

        // Nine seconds of hits is long enough for the fever to end.
        string played = HitFever(9, fever);
        Assert.Contains("Glares/EndFeverGlare [glare]", played);
        string back = Game.Run("wait 0.5", "show");
        Assert.Contains("InGame/Root/TotalScore: " + Last(played, @"FeverGame/Root/TotalScore: (\d+)"), back);
        Assert.Equal(Combo(played, "FeverGame"), Combo(back, "InGame"));
        // After the fever, trainer 4 is back and ready.
        Assert.Contains("Rounds/1/4 [ready]", back);

        // a fever started by the trainer's last hit goes on to the next trainer after it:
        // a Good hit (1 point, not 3) and the gauge fills with trainer 4's last hit
        StartOnReady(false);
        Game.Run("click Ready.StartGame", "wait 3");
        // The first punch, after which the next punch lands late.
        PunchUntil("HitCount/digit1: 1");
        PunchUntil("Judge/Good", 0.5f);
        // This time trainer 4 is beaten by the hit that fills the gauge.
        Assert.Contains("Rounds/1/4 [die]", PunchUntil("sound: fever"));
        string second = HitFever(10.5f);
        // The analytics event for round 1, trainer 5 must come after the fever's end glare; a
        // missing event gives IndexOf -1 and fails.
        Assert.True(second.IndexOf("analytics: Round_1_5") > second.IndexOf("Glares/EndFeverGlare [glare]"));
    }

    [Fact]
    public void PotionStartsTheGameInFeverScoredFromTrainerOne()
    {
        StartOnReady(true);
        // With the potion equipped the game opens directly in fever, with no normal game screen
        // shown.
        string start = Game.Run("click Ready.EquipFeverPotion", "click Ready.StartGame", "show");
        Assert.Contains("Glares/StartFeverGlare [glare]", start);
        Assert.DoesNotContain("InGame/Root", start);

        string fever = HitFever(9.5f);
        Assert.DoesNotContain("exception", fever);
        Assert.Contains("FeverEnv/FeverNPCController/1/group0/1 [enter]", fever);
        // The newline anchors the end of the number, so 1050 would not match 105.
        Assert.Matches(@"FeverGame/Root/TotalScore: (105|215)\n", fever);

        string game = Game.Run("wait 0.5", "show", "prefs");
        Assert.Contains("InGame/Root/ReadyGo [go]", game);
        Assert.Contains("InGame/Root/TotalScore: " + Last(fever, @"FeverGame/Root/TotalScore: (\d+)"), game);
        // The save had 5000 coins; the potion costs 1100 on the Ready screen, leaving 3900.
        Assert.Contains("pkCoin=3900", game);
    }

    [Fact]
    public void UltraFromTheSixthFeverComboUpHalfAStepAndAMissResetsIt()
    {
        StartOnReady(true);
        Game.Run("click Ready.EquipFeverPotion", "click Ready.StartGame", "wait 1");
        int combo = 0;
        // Stops once combo reaches 10 or after 7 seconds of steps.
        for (float t = 0; t < 7 && combo < 10; t += 0.05f)
        {
            string shown = HitFever(0.05f, Game.Run("show"));
            int now = Combo(shown, "FeverGame");
            // Counts the combo values gained in this step that are 6 or more: going from 5 to 7
            // covers 6 and 7, giving 2 ultra hits.
            int ultraHits = Enumerable.Range(combo + 1, now - combo).Count(c => c >= 6);
            Assert.Equal(ultraHits, Regex.Matches(shown, "sound: ultra_hit").Count);
            // The rate is 2 at combo 6 and rises by 0.5 per combo, e.g. 4 at combo 10;
            // InvariantCulture prints "2.5" and never "2,5".
            if (now >= 6) Assert.Contains("ultraX [" + (2 + 0.5 * (now - 6)).ToString(CultureInfo.InvariantCulture) + "]", shown);
            combo = now;
        }
        // A single step may add more than one combo, so the loop can end above 10.
        Assert.InRange(combo, 10, 13);

        // The test treats a left press straight after the loop as a miss; the lines after it check
        // that combo and rate are reset.
        string miss = Step("click BruceLeeFever.LeftAttack");
        Assert.Equal(0, Combo(miss, "FeverGame")); // no tens digit left
        Assert.DoesNotContain("ultraX [", miss);
        string score = Last(miss, @"FeverGame/Root/TotalScore: (\d+)");

        string next = HitFever(1.5f);
        Assert.DoesNotContain("ultra_hit", next);
        int gained = int.Parse(Last(next, @"FeverGame/Root/TotalScore: (\d+)")) - int.Parse(score);
        // The score gained in 1.5 s after the reset must be one of the values seen without ultra.
        Assert.Contains(gained, new[] { 105, 215, 330 });

        // the rate rises no higher than 9x
        string capped = Game.Run(Enumerable.Repeat(new[] { "click FeverGame.CalcScore 0 left", "show" }, 24).SelectMany(c => c).ToArray());
        Assert.Contains("ultraX [8.5]", capped);
        Assert.DoesNotContain("ultraX [9.5]", capped);
        // The last printed rate must be exactly 9.
        Assert.Equal("9", Last(capped, @"ultraX \[([0-9.]+)\]"));
    }

    [Fact]
    public void PairChanceBreaksBothBoardsWhenBothSidesArePressedElseItTimesOut()
    {
        StartOnReady(true, "1");
        Game.Run("click Ready.EquipFeverPotion", "click Ready.StartGame");
        // Keeps playing the other boards, up to 200 steps, until a snapshot shows both sides
        // raised together.
        string shown = HitFeverUntil(s => Up(s, "Left") && Up(s, "Right"), 200);
        Assert.Contains("FeverGame/Root/fxLight [pink_fair]", shown);
        int combo = Combo(shown, "FeverGame");
        // Both presses are in one Run with no wait between them, so they reach the game together.
        string both = Game.Run("click BruceLeeFever.LeftAttack", "click BruceLeeFever.RightAttack", "wait 0.3", "show");
        Assert.Contains("FeverEnv/BruceLeeFever [fever_fair_attack]", both);
        Assert.Contains("LeftBoards/1 [crash_a_fever]", both);
        Assert.Contains("RightBoards/1 [crash_a_fever]", both);
        // The expected value combo + 2 is evaluated before combo is reassigned, so the pair attack
        // must add 2 to the combo.
        Assert.Equal(combo + 2, combo = Combo(both, "FeverGame"));

        // a trainer back after the pair attack lowers its board, left alone, after waitTime like any other
        var crashed = Regex.Matches(both, @"group\d/\d(?= \[die\])").Select(m => m.Value).ToArray();
        shown = HitFeverUntil(s => crashed.Any(g => s.Contains(g + " [action]")), 160);
        Assert.Contains(crashed, g => shown.Contains(g + " [action]"));
        Assert.DoesNotMatch(@"Boards/\d \[action_yes", Game.Run("wait 0.5", "show"));

        shown = HitFeverUntil(s => Up(s, "Left") && Up(s, "Right"), 160);
        combo = Combo(shown, "FeverGame");
        string one = Game.Run("click BruceLeeFever.LeftAttack", "wait 0.8", "show");
        // The idle animation is removed first, so any other fever player animation fails the
        // check.
        Assert.DoesNotContain("BruceLeeFever [fever", one.Replace("[fever_idle]", ""));
        Assert.DoesNotContain("crash_a_fever", one);
        // A single press on a pair breaks nothing and leaves the combo unchanged.
        Assert.Equal(combo, Combo(one, "FeverGame"));
    }
}

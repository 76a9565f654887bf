/*
 * Drives the game through Game.Run command strings and checks the text that `show` and `prefs`
 * print. Play writes a save file with given coins, diamonds, super punches and seed, then starts a
 * game from Ready. Until polls `show` until a condition holds. Board builds on Until to wait for a
 * board of one kind, and Punch and Hit strike it. Play rewrites the shared prefs file, so a test
 * that calls Play again starts from that new save and not from the earlier game.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Stage play, boards, failure and revive, bonus time. Boards are found by stepping and reading `show`.
public class StageTests
{
    /// <summary>
    /// One path shared by every Play call; each call overwrites the whole file before Game.Start
    /// reads it.
    /// </summary>
    static readonly string Prefs = Path.Combine(Path.GetTempPath(), "stage-tests.prefs");

    // A save with every how-to-play seen; the game is started from Ready, with the Ready clicks given.
    static void Play(int coin, int dia, int punch, int seed = 9, params string[] ready)
    {
        // Gives help_1 to help_7 each the value 0, with quotes escaped as \" because helpData is a
        // JSON object stored inside a string of the outer JSON; i = 1 yields \"help_1\":0.
        string help = string.Join(",", Enumerable.Range(1, 7).Select(i => "\\\"help_" + i + "\\\":0"));
        // Every value, numbers included, is written as a JSON string.
        File.WriteAllText(Prefs, "{\"pkCoin\":\"" + coin + "\",\"pkDia\":\"" + dia + "\",\"superPunch\":\"" + punch
            + "\",\"seed\":\"" + seed + "\",\"checkFB\":\"1\",\"helpData\":\"{" + help + "}\"}");
        Game.Start("--prefs", Prefs);
        Game.Run("wait 2", "click GameController.LobbyToReady", "wait 1");
        // The extra Ready clicks run before StartGame, so anything they equip is in place when the
        // stage starts.
        Game.Run(ready.Concat(new[] { "click Ready.StartGame" }).ToArray());
    }

    /// <summary>
    /// Waits 0.05 s and shows up to 400 times, about 20 s of game time, and returns the first
    /// output the predicate accepts; otherwise it throws "not seen".
    /// </summary>
    static string Until(Func<string, bool> seen)
    {
        for (int i = 0; i < 400; i++)
        {
            string o = Game.Run("wait 0.05", "show");
            if (seen(o)) return o;
        }
        throw new Exception("not seen");
    }

    /// <summary>
    /// "[action_yes" has no closing bracket, so it matches both single and double breakable boards;
    /// "[action_no]" is the unbreakable board.
    /// </summary>
    static bool Up(string o) { return o.Contains("[action_yes") || o.Contains("[action_no]"); }

    // Waits for a board of that kind; breakable ones before it are punched at once, unbreakable ones pass.
    static string Board(string kind)
    {
        while (true)
        {
            string o = Until(Up);
            // The first board of the wanted kind is returned without being punched.
            if (o.Contains(kind)) return o;
            // Any other breakable board is struck with no delay. An unbreakable one is waited out
            // until no board is up, so the loop does not find it again.
            if (o.Contains("[action_yes")) Punch(o, 0);
            else Until(s => !Up(s));
        }
    }

    // Punches the board after the delay (a double board twice) and shows.
    static string Punch(string board, double delay)
    {
        // A double board takes a second click 0.05 s after the first; for other boards "wait 0"
        // stands in that slot.
        return Game.Run("wait " + delay, "click BruceLee.Attack", "wait 0.05", board.Contains("double") ? "click BruceLee.Attack" : "wait 0", "show");
    }

    /// <summary>
    /// Strikes the first breakable board, single or double, after the given delay.
    /// </summary>
    static string Hit(double delay = 0) { return Punch(Board("[action_yes"), delay); }

    /// <summary>
    /// First throws if no object is named FeverGauge.
    /// </summary>
    static float FeverGauge() { return EngineLoop.Objects().First(o => o.name == "FeverGauge").GetComponent<Slider>().value; }

    // A punch with no board up: a miss.
    static string Miss() { Until(s => s.Contains("Rounds/1/1 [ready]")); return Game.Run("click BruceLee.Attack", "wait 0.6", "show"); }

    [Fact]
    public void TrainerFallsAndTheNextEntersWithRewards()
    {
        // Starts without a prefs file, so the lobby and the how-to-play screen are passed by
        // clicks.
        Game.Start();
        string start = Game.Run("wait 2", "click Lobby.OnClickConnectFBLaterButton", "wait 1", "click GameController.LobbyToReady", "wait 1",
            "click Ready.StartGame", "wait 0.5", "show");
        Assert.Contains("InGame/Root/HowToPlay/title: HOW TO PLAY", start);
        string go = Game.Run("click InGame.ShowHowToPlay false", "wait 1");
        Assert.Contains("sound: Ready", go);
        Assert.Contains("sound: Go", go);

        string first = Hit();
        Assert.Contains("InGame/Root/Judge/Perfect: PERFECT", first);
        Assert.Contains("InGame/Root/TotalScore: 262", first);
        Assert.Contains("InGame/Root/HitCount/digit1: 1", first);
        string next = "";
        while (!next.Contains("sound: scream")) next = Hit();
        // The 1.5 s wait lets the next round begin and the rewards reach prefs.
        next = Game.Run("wait 1.5", "show", "prefs");
        Assert.Contains("Rounds/1/2 [", next);
        Assert.Contains("NPCS/coinSack [explode]", next);
        Assert.Contains("pkCoin=50", next);
        Assert.Contains("superPunch=1", next);
    }

    [Fact]
    public void JudgementFollowsThePunchTimeAndComboAddsFivePercent()
    {
        Play(0, 0, 0);
        string perfect = Hit(0);
        Assert.Contains("Judge/Perfect: PERFECT", perfect);
        Assert.Contains("HitScore: 157", perfect); // 100 + 50% = 150, + 5% a combo
        string great = Hit(0.3);
        Assert.Contains("Judge/Great: GREAT", great);
        Assert.Contains("HitScore: 143", great); // 130 + 10%
        Assert.Contains("ComboBonus: +10%", great);
        string good = Hit(0.5);
        Assert.Contains("Judge/Good: GOOD", good);
        Assert.Contains("HitScore: 126", good); // 110 + 15%
        // A hit 0.8 s late gets no judgement and scores only the base 100. It also resets the
        // combo to 0.
        string late = Hit(0.8);
        Assert.DoesNotContain("Judge/", late);
        Assert.Contains("HitScore: 100", late);
        Assert.Contains("ComboBonus: +0%", late);
        Assert.Contains("Combo/digit1: 0", late);
        Assert.Equal(6, FeverGauge()); // 3 + 2 + 1, nothing for a late hit
    }

    [Fact]
    public void RoundFourTakesThePlaceOfRoundThree()
    {
        Play(0, 0, 0);
        string o = "";
        // Up to 20000 steps; each step punches only while an NPC board shows a breakable state and
        // otherwise just waits, until round 4 is listed.
        for (int i = 0; i < 20000 && !o.Contains("Rounds/4/1 ["); i++)
            o = Game.Run(Regex.IsMatch(o, @"NPCBoards/\d \[action_yes") ? "click BruceLee.Attack" : "wait 0", "wait 0.05", "show");
        Assert.Contains("Rounds/4/1 [", o);
        Assert.DoesNotContain("Rounds/3/", o);
    }

    [Fact]
    public void CoinsNeedThirtyPercentPerfectOrGreatAndSuperPunchesStopAtFive()
    {
        // The player already holds 5 super punches. Four Good hits and one Perfect make 1 of 5, or
        // 20%, so no coin sack drops, and the super punch drop leaves the count at 5.
        Play(0, 0, 5);
        for (int i = 0; i < 4; i++) Hit(0.5);
        Hit(0);
        string few = Game.Run("wait 1.5", "show", "prefs");
        Assert.Contains("NPCS/superPunchDrop [explode]", few);
        Assert.DoesNotContain("coinSack", few);
        Assert.Contains("pkCoin=0", few);
        Assert.Contains("superPunch=5", few);

        Play(0, 0, 0);
        // Two Great hits out of five make 40%, enough for the 50-coin sack.
        Hit(0.3); Hit(0.3);
        for (int i = 0; i < 3; i++) Hit(0.5);
        Assert.Contains("pkCoin=50", Game.Run("wait 1.5", "prefs"));
    }

    [Fact]
    public void BoardsDoubleAndUnbreakable()
    {
        Play(0, 0, 1);
        // With one super punch, an unbreakable board is smashed and the punch is spent, leaving 0.
        string power = Punch(Board("[action_no]"), 0);
        Assert.Contains("[crash_b]", power);
        Assert.Contains("sound: fevertime_hit", power);
        Assert.Contains("superPunch=0", Game.Run("prefs"));

        // With no super punch left, the same blow fails and the fail popup follows after about a
        // second.
        string blocked = Punch(Board("[action_no]"), 0);
        Assert.Contains("vibrate", blocked);
        Assert.Contains("PC/BruceLee [fail_", blocked);
        Assert.Contains("PunchFailPopup1/ReviveBtn", Game.Run("wait 1.1", "show"));

        Play(0, 0, 0, 45); // the fourth and fifth boards are double
        string twice = Punch(Board("[action_yes_double]"), 0);
        Assert.Contains("[crash_a_double]", twice);
        Assert.Contains("Judge/Perfect: PERFECT", twice);
        Assert.Contains("HitScore: 300", twice); // 200 + 50%, + 20% for the 4th in a row
        Board("[action_yes_double]");
        // A single click on a double board counts as a miss.
        string once = Game.Run("click BruceLee.Attack", "wait 0.4", "show");
        Assert.Contains("PC/BruceLee [miss_", once);
    }

    [Fact]
    public void FailureLeadsToRetryOrRevive()
    {
        Play(2000, 15, 0);
        Hit();
        // a miss half a second after the Perfect stays up for its own time
        Assert.Contains("Judge/Miss: MISS", Game.Run("wait 0.45", "click BruceLee.Attack", "wait 0.4", "show"));
        string miss = Game.Run("wait 1", "show");
        Assert.Contains("Rounds/1/1 [victory]", miss);
        Assert.Contains("PunchFailPopup2/RetryBtn: Retry (1,000 coins)", miss);
        // A retry costs 1,000 coins: 2000 becomes 1000.
        string retry = Game.Run("click InGame.Retry", "show", "prefs");
        Assert.DoesNotContain("PunchFailPopup", retry);
        Assert.Contains("pkCoin=1000", retry);

        Miss();
        // A revive costs 10 diamonds: 15 becomes 5, too few for the next one.
        Assert.Contains("pkDia=5", Game.Run("click InGame.Revive", "prefs"));
        Miss();
        Assert.Contains("NeedGoodsPopup/msg: Not enough diamonds.", Game.Run("click InGame.Revive", "show"));
        Assert.Contains("Shop/DiaTab/DiaPack0/price: $0.99", Game.Run("click InGame.BuyDia", "wait 4", "show"));
        Game.Run("click Shop.Hide", "click InGame.CloseShop", "click InGame.Revive");
        // Cancelling the purchase leads to the result, but not within the first 2.5 s.
        Assert.DoesNotContain("Result/", Game.Run("click InGame.BuyCancel", "wait 2.5", "show"));
        Assert.Contains("Result/Root/Score: 0", Game.Run("wait 1", "show"));

        // a retry starts the trainer's coin count anew: two Perfect hits before it pay nothing
        Play(1000, 0, 0);
        Hit(); Hit(); Miss();
        Game.Run("click InGame.Retry");
        for (int i = 0; i < 5; i++) Hit(0.5);
        Assert.Contains("pkCoin=0", Game.Run("wait 1.5", "prefs"));
    }

    [Fact]
    public void RetryWithoutCoinsShowsARewardedAdOrTheNetworkError()
    {
        Play(0, 0, 0);
        Assert.Contains("PunchFailPopup1/RetryBtn: Retry (watch an ad)", Miss());
        // With no coins the retry is paid by a rewarded ad; the 1,000 coins are credited first.
        string ad = Game.Run("click InGame.Retry", "show", "prefs");
        Assert.Contains("ad: rewarded", ad);
        Assert.Contains("AdsRewardPopup/msg: +1,000 coins", ad);
        Assert.Contains("pkCoin=1000", ad);
        // Receiving the reward spends those 1,000 coins on the retry and closes the fail popup.
        string back = Game.Run("click InGame.RecieveAdsReward", "show", "prefs");
        Assert.Contains("pkCoin=0", back);
        Assert.DoesNotContain("PunchFailPopup", back);

        Miss();
        // Offline, the ad retry shows the network error instead.
        Assert.Contains("NetworkErrorPopup/msg", Game.Run("offline", "click InGame.Retry", "wait 0.6", "show"));
    }

    [Fact]
    public void ThreeRetriesAndTwoRevivesThenTheResult()
    {
        Play(4000, 30, 0);
        // Two retries and two revives bring 4000 coins and 30 diamonds down to 2000 and 10.
        foreach (var button in new[] { "Retry", "Revive", "Retry", "Revive" }) { Miss(); Game.Run("click InGame." + button); }
        Assert.Contains("ReviveOffBtn: Revive (used up)", Miss());
        // The third retry leaves 1000 coins. The next miss offers neither button and ends the
        // stage.
        Game.Run("click InGame.Retry");
        string last = Miss() + Game.Run("prefs");
        Assert.Contains("Result/Root/Score", last);
        Assert.Contains("pkCoin=1000", last);
        Assert.Contains("pkDia=10", last);
    }

    [Fact]
    public void BonusTimeGivesFiveSureBoardsThenTheResult()
    {
        // Bonus time is equipped on Ready before the start.
        Play(900, 0, 0, 9, "click Ready.EquipBonusTime");
        Miss();
        Assert.Contains("sound: bonus_time", Game.Run("wait 4"));
        for (int i = 0; i < 5; i++) Assert.Contains("Judge/Perfect", Punch(Board("[action_yes]"), 0));
        // The five bonus hits add nothing to the fever gauge.
        Assert.Equal(0, FeverGauge());
        Assert.Contains("Result/Root/Hit: 5", Game.Run("wait 1.5", "show"));
    }

    [Fact]
    public void RetryInANewGameStartsFromNoScore()
    {
        Play(2000, 0, 0);
        string hit = "";
        while (!hit.Contains("sound: scream")) hit = Hit();
        Until(s => s.Contains("Result/Root/Score"));
        // A new game from Ready after the result.
        Game.Run("click GameController.GotoReady", "wait 1", "click Ready.StartGame");
        Miss();
        // The retry in the new game starts from a total of 0, not from the previous game's score.
        Assert.Contains("InGame/Root/TotalScore: 0", Game.Run("click InGame.Retry", "show"));
    }
}

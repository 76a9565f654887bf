/*
 * Tests pause, how-to-play, app pause and language behaviour by starting the game, running text
 * commands and comparing snapshots. Play starts a round and closes the first how-to-play, so each
 * test begins with trainer 1 running. World keeps only the trainer and board lines of a snapshot,
 * so time passing can be judged by whether they change.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseLangTests
{
    const string ToGame = "click GameController.LobbyToReady";

    // Starts a game and closes the first how to play.
    static void Play(params string[] args)
    {
        Game.Start(args);
        // Two seconds for the lobby, two for the round start, then two more after the how-to-play
        // closes.
        Game.Run("wait 2", ToGame, "click Ready.StartGame", "wait 2", "click InGame.ShowHowToPlay false", "wait 2");
    }

    // The trainers and boards as shown.
    static string World(string show)
    {
        // Lines starting Rounds/ or NPCBoards/ are kept in order; identical results mean no
        // trainer or board has moved.
        return string.Join("\n", show.Split('\n').Where(l => l.StartsWith("Rounds/") || l.StartsWith("NPCBoards/")));
    }

    [Fact]
    public void PauseStopsTimeAndContinueCountsDown()
    {
        Play();
        string paused = Game.Run("click InGame.ShowPausePopup true", "show");
        Assert.Contains("InGame/Root/PausePopup/title: PAUSE", paused);
        Assert.Contains("Rounds/1/1 [", paused);
        // Three seconds while paused leave the trainers and boards as they were.
        Assert.Equal(World(paused), World(Game.Run("wait 3", "show")));

        string count = Game.Run("click UIPausePopup.Continue", "show");
        Assert.DoesNotContain("PausePopup", count);
        // Continue starts a 3, 2, 1 countdown and the world stays still during it.
        Assert.Contains("InGame/Root/PauseToStart/count: 3", count);
        Assert.Equal(World(paused), World(count));
        // The extra 0.05 s keeps the count from being read exactly at the change.
        Assert.Contains("PauseToStart/count: 2", Game.Run("wait 1.05", "show"));
        Assert.Contains("PauseToStart/count: 1", Game.Run("wait 1", "show"));
        string play = Game.Run("wait 1", "show");
        Assert.DoesNotContain("PauseToStart", play);
        // Once the countdown ends, time runs and the world changes within 1.5 s.
        Assert.NotEqual(World(play), World(Game.Run("wait 1.5", "show")));
    }

    [Fact]
    public void PauseHelpShowsThisTrainersHowToPlayAndGotoMainResetsTheGame()
    {
        Play();
        // Help from the pause popup opens trainer 1's how-to-play in place of the popup.
        string help = Game.Run("click InGame.ShowPausePopup true", "click UIPausePopup.Help", "wait 1", "show");
        Assert.Contains("InGame/Root/HowToPlayStage/1/tip: TRAINER 1", help);
        Assert.DoesNotContain("PausePopup", help);
        Assert.DoesNotContain("PauseToStart", help);
        // Closing that how-to-play starts the countdown from 3 rather than returning to the pause
        // popup.
        Assert.Contains("PauseToStart/count: 3", Game.Run("click InGame.ShowHowToPlay false", "show"));

        // Lets the countdown finish before pausing again.
        Game.Run("wait 3.1");
        // The pause popup is still up 0.05 s after GotoMain; the lobby replaces it by the next
        // snapshot.
        Assert.Contains("PausePopup", Game.Run("click InGame.ShowPausePopup true", "click UIPausePopup.GotoMain", "wait 0.05", "show"));
        string lobby = Game.Run("wait 0.1", "show");
        Assert.Contains("Lobby/Root/Title: BRUCE LEE", lobby);
        Assert.DoesNotContain("InGame/", lobby);
        Assert.DoesNotContain("Rounds/", lobby);

        string again = Game.Run(ToGame, "click Ready.StartGame", "wait 3", "show");
        Assert.Contains("Rounds/1/1 [", again);
        // A new game from the lobby starts at score 0, and no how-to-play shows again on this
        // second start.
        Assert.Contains("InGame/Root/TotalScore: 0", again);
        Assert.DoesNotContain("HowToPlay", again);
    }

    [Fact]
    public void AppPauseShowsThePausePopupOrWithTheDiamondShopStopsTime()
    {
        Play();
        Assert.Contains("PausePopup/title: PAUSE", Game.Run("pause", "resume", "show"));

        string prefs = Path.GetTempFileName();
        // No diamonds and no coins, so the revive leads to buying diamonds.
        File.WriteAllText(prefs, "{\"seed\":\"9\",\"pkDia\":\"0\",\"pkCoin\":\"0\"}");
        Play("--prefs", prefs);
        // By 4 s the game has reached the revive offer; the app pause comes while the diamond shop
        // is open.
        string shop = Game.Run("wait 4", "click InGame.Revive", "click InGame.BuyDia", "pause", "show");
        Assert.Contains("Shop/DiaTab/DiaPack0/amount: 10", shop);
        Assert.DoesNotContain("PausePopup", shop);
        // With the app still paused, closing the shop and waiting 4 s does not reach the result.
        Assert.DoesNotContain("Result/", Game.Run("click Shop.Hide", "click InGame.CloseShop", "wait 4", "show"));
        // After resume the round goes on and, with nothing bought, ends on the result screen with
        // score 0.
        string result = Game.Run("click InGame.BuyDia", "resume", "click Shop.Hide", "click InGame.CloseShop", "wait 4", "show");
        Assert.Contains("Result/Root/Score: 0", result);
        File.Delete(prefs);
    }

    [Fact]
    public void HowToPlayShowsOnceForEachTrainerAndIsRemembered()
    {
        string prefs = Path.GetTempFileName();
        // The path is kept but the file removed, so the game starts with no save and writes its
        // save to that path.
        File.Delete(prefs);
        Game.Start("--prefs", prefs);
        Assert.Contains("InGame/Root/HowToPlayStage/1/tip: TRAINER 1", Game.Run("wait 2", ToGame, "click Ready.StartGame", "wait 2", "show"));
        Game.Run("click InGame.ShowHowToPlay false");

        // beats trainer 1, punching the boards that break
        string s = "";
        // At most 900 steps of 0.05 s. "[action_yes]" with its closing bracket does not match a
        // double board, which the second branch punches twice 0.05 s apart.
        for (int i = 0; i < 900 && !s.Contains("HowToPlay/"); i++)
        {
            s = Game.Run("wait 0.05", "show");
            if (s.Contains("[action_yes]")) Game.Run("click BruceLee.Attack");
            else if (s.Contains("[action_yes_double]")) Game.Run("click BruceLee.Attack", "wait 0.05", "click BruceLee.Attack");
        }
        Assert.Contains("InGame/Root/HowToPlayStage/2/tip: TRAINER 2", s);
        Assert.DoesNotContain("TRAINER 1", s);
        // After trainer 1 is beaten, help_1 is saved as 0 and help_2 as 2; closing trainer 2's
        // how-to-play saves help_2 as 0 and help_3 as 3.
        Assert.Contains("\"help_1\":0,\"help_2\":2", Game.Run("prefs"));
        Assert.Contains("\"help_2\":0,\"help_3\":3", Game.Run("click InGame.ShowHowToPlay false", "prefs"));

        // Restarting with the same save shows no how-to-play for trainer 1 and goes straight to
        // ReadyGo.
        Game.Start("--prefs", prefs);
        string second = Game.Run("wait 2", ToGame, "click Ready.StartGame", "wait 2", "show");
        Assert.DoesNotContain("HowToPlay", second);
        Assert.Contains("InGame/Root/ReadyGo [", second);
        File.Delete(prefs);
    }

    static string Logo()
    {
        // Reads the sprite name of the first object named Logo; First throws if none exists.
        return EngineLoop.Objects().First(o => o.name == "Logo").GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void TextsImagesAndTooltipsFollowTheLanguage()
    {
        Game.Start("--lang", "Korean");
        string kor = Game.Run("wait 2", "show");
        Assert.Contains("Lobby/Root/Title: 브루스 리", kor);
        // [가-힣] is the range of Hangul syllables, so the tooltip must begin with Korean text.
        Assert.Matches("ToolTip/text: [가-힣]", kor);
        Assert.Equal("logo_kor", Logo());

        // Japanese: the English placeholder texts, and no Japanese image, so the English one stays
        Game.Start("--lang", "Japanese");
        string jap = Game.Run("wait 2", "show");
        Assert.Contains("Lobby/Root/Title: BRUCE LEE", jap);
        Assert.Matches("ToolTip/text: [A-Z]", jap);
        Assert.Equal("logo_eng", Logo());

        // French texts hold the English entries: a text with several messages shows the one asked for
        Game.Start("--lang", "French");
        // Opening the locked potion's details shows the item title in its English text.
        Assert.Contains("Ready/Root/ItemTitle: FEVER POTION", Game.Run("wait 2", ToGame, "wait 1", "click Ready.ClickFeverPotionLock", "show"));
    }

    [Fact]
    public void ViewerPlaysNamedAnimationsAndVibrates()
    {
        Game.Start();
        // Plays one animation on each viewer, waits 1 s, then vibrates; enter has completed by
        // then but attack_a has not.
        string output = Game.Run("wait 2", "click Player.PlayAnimation attack_a", "click Player2.PlayAnimation enter", "wait 1", "click Player.Haptic", "show");
        Assert.Contains("OnStart --- attack_a", output);
        Assert.Contains("OnStart --- enter", output);
        Assert.Contains("OnComplete --- enter", output);
        Assert.DoesNotContain("OnComplete --- attack_a", output);
        Assert.Contains("vibrate", output);
        Assert.Contains("Viewer [attack_a]", output);
        Assert.Contains("Viewer2 [enter]", output);
    }
}

/*
 * Checks the lobby screens by starting the game fresh, running text commands and reading the
 * printed snapshots and saved prefs. It covers the best-score display, the help slides, the exit
 * popup, the Facebook reward, network error retries and the login screen.
 * FacebookRewardIsGivenOnlyOnceConnected sets FB.AccountId itself and restores it in a finally
 * block so later runs start from null.
 */
using System.IO;
using Facebook.Unity;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void LaterShowsPlayButtonsAndTheBestScoreOnceAfterEachVisit()
    {
        string prefs = Path.GetTempFileName();
        // Scores are saved as strings; the lobby shows 12345 with a thousands separator as
        // "12,345".
        File.WriteAllText(prefs, "{\"bestScore\":\"12345\",\"bestHit\":\"67\"}");
        Game.Start("--prefs", prefs);

        // The visit to Ready and back makes the lobby show its play buttons again before the
        // snapshot.
        string lobby = Game.Run("wait 2", "click Lobby.OnClickConnectFBLaterButton",
            "click GameController.LobbyToReady", "click GameController.ReadyToLobby", "show", "prefs", "click Lobby.OnClickRankingButton");
        Assert.Contains("checkFB=1", lobby);
        Assert.Contains("Lobby/Root/ReadyButtons/BestScore: 12,345\n", lobby);
        Assert.Contains("Lobby/Root/ReadyButtons/BestHit: 67\n", lobby);
        // With no connected player, opening the ranking prints an empty leaderboard.
        Assert.Contains("leaderboard: empty", lobby);
        File.Delete(prefs);
    }

    [Fact]
    public void HelpSlidesGoRoundAndEscapeOpensTheExitPopup()
    {
        Game.Start();
        // Opens the help and shows it, then three NextHelp clicks, each followed by a show.
        string help = Game.Run("wait 2", "click GameController.ShowHelp true", "show", "click GameController.NextHelp", "show",
            "click GameController.NextHelp", "show", "click GameController.NextHelp", "show");
        Assert.DoesNotContain("Lobby/Root", help);
        int o1 = help.IndexOf("Help [O_1]"), x1 = help.IndexOf("Help [X_1]"), dbl = help.IndexOf("Help [O_1_double]");
        // The slides must appear as O_1, X_1, O_1_double, and O_1 must show again after the
        // double, so the fourth slide wraps round to the first.
        Assert.True(o1 < x1 && x1 < dbl && help.LastIndexOf("Help [O_1]\n") > dbl);

        // With the help closed, Escape opens the lobby's exit popup.
        string exit = Game.Run("click GameController.ShowHelp false", "key Escape", "show");
        Assert.Contains("Lobby/Root/ExitPopup/msg: Quit the game?", exit);
        Assert.DoesNotContain("ExitPopup", Game.Run("click Lobby.ShowExitGame false", "show"));

        // Quit is not printed within 0.4 s of the click but is by 0.6 s.
        Assert.DoesNotContain("quit", Game.Run("click Lobby.AppQuit", "wait 0.4"));
        Assert.Contains("quit", Game.Run("wait 0.2"));
    }

    [Fact]
    public void FacebookRewardIsGivenOnlyOnceConnected()
    {
        Game.Start();
        // With this account id the connect attempt does not count: no checkFB is saved and no
        // reward popup opens.
        FB.AccountId = "nobody";
        try
        {
            string failed = Game.Run("wait 2", "click Lobby.OnClickFBConnectButton", "show", "prefs");
            Assert.DoesNotContain("checkFB", failed);
            Assert.DoesNotContain("FBRewardPopup", failed);
            Assert.Contains("Lobby/Root/FBConnectButtons/ConnectButton", failed);
        }
        finally
        {
            // Restored to null, the value the next connect succeeds with.
            FB.AccountId = null;
        }

        string connected = Game.Run("click Lobby.OnClickFBConnectButton", "show", "prefs");
        Assert.Contains("checkFB=2", connected);
        // The starting 15 diamonds plus the reward of 10 give 25.
        Assert.Contains("pkDia=25", connected);
        Assert.Contains("Popups/FBRewardPopup/reward: 10", connected);
        Assert.DoesNotContain("FacebookButton", connected);
        Assert.DoesNotContain("FBRewardPopup", Game.Run("click UIFBRewardPopup.OnClickConfirmButton", "show"));
    }

    [Fact]
    public void OfflineShowsTheNetworkErrorAfterLoadingAndRetryRunsTheAction()
    {
        Game.Start();
        // Offline, the error popup is still absent 0.4 s after the click and shows by 0.6 s.
        Assert.DoesNotContain("NetworkErrorPopup", Game.Run("wait 2", "offline", "click Lobby.OnClickFBConnectButton", "wait 0.4", "show"));
        Assert.Contains("Popups/NetworkErrorPopup/msg: Network error.", Game.Run("wait 0.2", "show"));

        // Closing the error popup does not run the Facebook action, so no checkFB is saved even
        // after going online.
        string closed = Game.Run("click UINetworkErrorPopup.OnClickCloseButton", "online", "show", "prefs");
        Assert.DoesNotContain("NetworkErrorPopup", closed);
        Assert.DoesNotContain("checkFB", closed);

        Assert.Contains("NetworkErrorPopup", Game.Run("offline", "click Lobby.OnClickRankingButton", "wait 0.6", "show"));
        // Retry, once online, runs the ranking action that failed, which prints the empty
        // leaderboard.
        string retry = Game.Run("online", "click UINetworkErrorPopup.OnClickRetryButton", "show");
        Assert.Contains("leaderboard: empty", retry);
        Assert.DoesNotContain("NetworkErrorPopup", retry);
    }

    [Fact]
    public void LoginScreenLeadsToTheLobbyLaterOrConnected()
    {
        Game.Start();
        // Opens the login screen directly instead of going through the lobby's first visit.
        string login = Game.Run("wait 2", "click GameController.Show login true", "show");
        Assert.Contains("Login/Root/LaterButton: Later", login);

        string later = Game.Run("click Login.OnClickConnectLaterButton", "show", "prefs");
        Assert.DoesNotContain("Login/Root", later);
        Assert.Contains("checkFB=1", later);

        // A second fresh start, so the connect reward below is not affected by the Later choice
        // above.
        Game.Start();
        string connected = Game.Run("wait 2", "click GameController.Show login true", "click Login.OnClickFBConnectButton", "show", "prefs");
        Assert.DoesNotContain("Login/Root", connected);
        Assert.Contains("pkDia=25", connected);
        Assert.Contains("Lobby/Root/ReadyButtons/PlayButton: PLAY", connected);
    }
}

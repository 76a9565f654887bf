/*
 * Tests the result screen, best-score saving, leaderboard reports and the friend ranking by
 * playing real rounds and reading snapshots and prefs. Prefs writes a save that has seen every
 * help screen, and Play punches a set number of boards, then waits for the round to fail. Ranking
 * tests run RankingServer, or a one-shot HttpListener, on a loopback port from FreeLoopbackUrl and
 * point the game at it with --server. RankingServer.Clear runs first and last, so runs start with
 * no players.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Facebook.Unity;
using GameServer;
using Xunit;

public class ResultTests
{
    /// <summary>
    /// A JSON pair whose value is itself JSON text, so its inner quotes are escaped twice: once for
    /// the C# string, once for the outer JSON.
    /// </summary>
    const string NoHelp = "\"helpData\":\"{\\\"help_1\\\":0,\\\"help_2\\\":0,\\\"help_3\\\":0,\\\"help_4\\\":0,\\\"help_5\\\":0,\\\"help_6\\\":0,\\\"help_7\\\":0}\"";

    // A save of a player who has seen the help; extra is more "key":"value" pairs.
    static string Prefs(string extra, string path = null)
    {
        // Passing an existing path rewrites that save instead of creating a new file.
        path = path ?? Path.GetTempFileName();
        // The save is built by concatenation, so extra must be comma-separated "key":"value" pairs
        // with no surrounding braces.
        File.WriteAllText(path, "{" + NoHelp + "," + extra + "}");
        return path;
    }

    // From the lobby: starts a game, punches every breakable board until that many hits, then lets the game fail
    // and returns what the result screen shows.
    static string Play(int punches)
    {
        // Goes from the lobby through Ready and waits 3 s for the round to begin.
        Game.Run("wait 2", "click GameController.LobbyToReady", "wait 1", "click GameController.StartGame", "wait 3");
        // At most 900 steps of 0.1 s; if no result appears, "" is returned and Shown then also
        // gives "".
        for (int i = 0; i < 900; i++)
        {
            string seen = Game.Run("wait 0.1", "show");
            if (seen.Contains("Result/Root/Score")) return seen;
            // Each raised board takes one punch, double boards included, until the count runs out;
            // after that the player stops and the round is lost.
            if (punches > 0 && seen.Contains("[action_yes"))
            {
                punches--;
                Game.Run("click BruceLee.Attack", "wait 0.1");
            }
        }
        return "";
    }

    // The result's "Score" or "Hit" text.
    static string Shown(string seen, string text)
    {
        // \S+ keeps thousands separators, so a score reads as "1,234", not 1234.
        return Regex.Match(seen, "Result/Root/" + text + ": (\\S+)").Groups[1].Value;
    }

    static string FreeLoopbackUrl()
    {
        // Port 0 asks the system for a free port; the listener is stopped so the HTTP server can
        // bind that port.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    [Fact]
    public void ResultShowsTheGameSavesTheNewBestAndCheers()
    {
        string prefs = Prefs("\"checkFB\":\"1\"");
        Game.Start("--prefs", prefs);
        string result = Play(3);
        string score = Shown(result, "Score"), hit = Shown(result, "Hit");

        Assert.NotEqual("0", score);
        Assert.NotEqual("0", hit);
        // With no previous best, both score and hit are new.
        Assert.Contains("Result/Root/ScoreNew: NEW", result);
        Assert.Contains("Result/Root/HitNew: NEW", result);
        Assert.Contains("Result/Root/ResultNew/star0 [result_new]", result);
        // Without a ranking server the result screen's ranking shows its failure message.
        Assert.Contains("RankingPopup/Root/Fail/msg", result);
        // The save holds the score without separators.
        Assert.Contains("bestScore=" + score.Replace(",", ""), Game.Run("prefs"));
        Assert.Contains("sound: cheer", Game.Run("wait 5"));

        string lobby = Game.Run("click GameController.InGameToLobby", "wait 1", "show", "click Lobby.OnClickRankingButton", "wait 5");
        Assert.Contains("Lobby/Root/ReadyButtons/BestScore: " + score + "\n", lobby);
        // Leaderboard reports also use plain numbers, while the lobby shows the separator.
        Assert.Contains("leaderboard leaderboard_best_score: " + score.Replace(",", ""), lobby);
        Assert.Contains("leaderboard leaderboard_best_hit: " + hit, lobby);
        Assert.DoesNotContain("sound: cheer", lobby);
        File.Delete(prefs);
    }

    [Fact]
    public void OnlyABeatenBestIsSavedAndReported()
    {
        // The saved best score is far above three punches, while the best hit of 1 is beaten.
        string prefs = Prefs("\"checkFB\":\"1\",\"bestScore\":\"100000\",\"bestHit\":\"1\"");
        Game.Start("--prefs", prefs);
        string result = Play(3);
        Assert.DoesNotContain("ScoreNew", result);
        Assert.Contains("Result/Root/HitNew: NEW", result);
        string kept = Game.Run("prefs", "click GameController.InGameToLobby", "click Lobby.OnClickRankingButton");
        Assert.Contains("bestScore=100000", kept);
        Assert.Contains("bestHit=" + Shown(result, "Hit"), kept);
        // Only the beaten best is reported to the leaderboard.
        Assert.DoesNotContain("leaderboard_best_score", kept);

        // Rewrites the same save with a best hit too high to beat, and waits 6 s so a cheer would
        // have been printed.
        Prefs("\"checkFB\":\"1\",\"bestScore\":\"100000\",\"bestHit\":\"100\"", prefs);
        Game.Start("--prefs", prefs);
        result = Play(3) + Game.Run("wait 6");
        Assert.DoesNotContain("New", result);
        Assert.DoesNotContain("result_new", result);
        Assert.DoesNotContain("sound: cheer", result);
        Assert.Contains("leaderboard: empty", Game.Run("click GameController.InGameToLobby", "click Lobby.OnClickRankingButton"));
        File.Delete(prefs);
    }

    [Fact]
    public void TwoFriendsPlayedOneAfterTheOtherBothShowBestFirst()
    {
        string url = FreeLoopbackUrl();
        RankingServer.Clear();
        HttpListener server = RankingServer.Start(url);
        try
        {
            // first player: connects from the result screen, the first time (reward)
            string prefs = Prefs("\"checkFB\":\"1\"");
            Game.Start("--prefs", prefs, "--server", url);
            // Set after the start, so the result screen's connect uses this id.
            FB.AccountId = "100001";
            string mine = Play(3);
            Assert.Contains("RankingPopup/Root/Fail/msg", mine);
            string first = Game.Run("click GameResult.OnClickFBConnectButton", "wait 0.1", "show", "prefs");
            Assert.Contains("Row1/name: Lee Jun", first);
            Assert.DoesNotContain("Row2", first);
            // First connect from the result screen: the 10-diamond reward on top of 15.
            Assert.Contains("pkDia=25", first);

            // his friend, already rewarded once: no reward, and a higher score ranks first
            Prefs("\"checkFB\":\"2\"", prefs);
            Game.Start("--prefs", prefs, "--server", url);
            FB.AccountId = "100002";
            string friends = Play(5);
            string second = Game.Run("click GameResult.OnClickFBConnectButton", "wait 0.1", "show", "prefs");
            // Without single-line mode ".*" stops at a line end, so each field must sit on the
            // next line: first the friend's row, then the earlier player at rank 2.
            Assert.Matches("Row1/name: Kim Mina\n.*Row1/score: " + Shown(friends, "Score") + "\n.*Row1/hit: " + Shown(friends, "Hit")
                + "\n.*Row2/rank: 2\n.*Row2/name: Lee Jun\n.*Row2/score: " + Shown(mine, "Score") + "\n.*Row2/hit: " + Shown(mine, "Hit") + "\n", second);
            Assert.DoesNotContain("Fail/msg", second);
            Assert.Contains("pkDia=15", second);
            File.Delete(prefs);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ServerFailAndOfflineShowTheirFailureStates()
    {
        string url = FreeLoopbackUrl();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Answers only the first request, with a fail result.
        Task.Run(() =>
        {
            var context = server.GetContext();
            byte[] fail = Encoding.UTF8.GetBytes("{\"result\":\"fail\"}");
            context.Response.OutputStream.Write(fail, 0, fail.Length);
            context.Response.Close();
        });
        try
        {
            string prefs = Prefs("\"checkFB\":\"2\"");
            Game.Start("--prefs", prefs, "--server", url);
            Play(1);
            string failed = Game.Run("click GameResult.OnClickFBConnectButton", "wait 0.1", "show");
            Assert.Contains("RankingPopup/Root/Fail/msg", failed);
            Assert.DoesNotContain("Row1", failed);
            // A fail answer from the server shows the ranking failure state, not the network
            // error.
            Assert.DoesNotContain("network error", failed);

            Assert.Contains("facebook: app request", Game.Run("click GameResult.OnClickInviteFriendButton"));
            // Offline, the invite sends no app request and shows the network error popup after the
            // wait.
            string offline = Game.Run("offline", "click GameResult.OnClickInviteFriendButton", "wait 1", "show");
            Assert.DoesNotContain("facebook: app request", offline);
            Assert.Contains("Popups/NetworkErrorPopup/msg", offline);
            File.Delete(prefs);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void RetryShowsTheInterstitialOnlineAndGoesStraightOnOffline()
    {
        string prefs = Prefs("\"checkFB\":\"1\"");
        Game.Start("--prefs", prefs);
        Play(1);
        // Online, going back to Ready shows an interstitial first, and starting a game shows
        // another.
        string ready = Game.Run("click GameController.GotoReadyForAdMob", "wait 0.1", "show");
        Assert.Contains("ad: interstitial", ready);
        Assert.Contains("Ready/Root/Dia: ", ready);
        string started = Game.Run("click GameController.StartGameForAdMob", "wait 0.1", "show");
        Assert.Contains("ad: interstitial", started);
        Assert.Contains("InGame/Root/Round: 1", started);

        Game.Start("--prefs", prefs);
        Play(1);
        // Offline, both steps go straight on without an ad.
        string offline = Game.Run("offline", "click GameController.GotoReadyForAdMob", "show", "click GameController.StartGameForAdMob", "show");
        Assert.DoesNotContain("ad: interstitial", offline);
        Assert.Contains("Ready/Root/Dia: ", offline);
        Assert.Contains("InGame/Root/Round: 1", offline);
        File.Delete(prefs);
    }

    [Fact]
    public void ServerKeepsEachBestAndRanksOnlyMeAndMyFriends()
    {
        RankingServer.Clear();
        // Builds the form fields a registration sends; friends is a JSON array of ids.
        Dictionary<string, string> Form(string id, string score, string hit, string friends) => new Dictionary<string, string>
            { { "myid", id }, { "myname", "n" + id }, { "mypicture", "" }, { "score", score }, { "hit", hit }, { "friends", friends } };

        Assert.Contains("\"result\":\"success\"", RankingServer.RegistPlayer(Form("a", "500", "9", "[]")));
        // A lower second entry for the same player does not replace the best 500 and 9 hits.
        RankingServer.RegistPlayer(Form("a", "100", "2", "[]"));
        RankingServer.RegistPlayer(Form("b", "500", "12", "[]"));
        RankingServer.RegistPlayer(Form("c", "900", "1", "[]"));
        RankingServer.RegistPlayer(Form("stranger", "9999", "99", "[]"));

        // The stranger is not in a's friend list and is left out, and an unregistered friend id
        // adds no row; b ranks above a at the same score of 500.
        var ranking = RankingServer.Ranking("a", new[] { "b", "c", "unregistered" });
        Assert.Equal(new[] { "c", "b", "a" }, ranking.ConvertAll(p => p.id));
        Assert.Equal(500, ranking[2].score);
        Assert.Equal(9, ranking[2].hit);

        const string fail = "{\"result\":\"fail\"}";
        // An empty id, a negative score, a friends value that is not an array, and missing fields
        // each give the fail result.
        Assert.Equal(fail, RankingServer.RegistPlayer(Form("", "1", "1", "[]")));
        Assert.Equal(fail, RankingServer.RegistPlayer(Form("d", "-1", "1", "[]")));
        Assert.Equal(fail, RankingServer.RegistPlayer(Form("d", "1", "1", "{\"id\":\"a\"}")));
        Assert.Equal(fail, RankingServer.RegistPlayer(new Dictionary<string, string> { { "myid", "d" } }));
        RankingServer.Clear();
    }
}

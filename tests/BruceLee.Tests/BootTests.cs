using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstRunMakesSaveDataAndShowsTheLobby()
    {
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Game.Start("--prefs", prefs);

        string boot = Game.Run("wait 1.4", "show");
        Assert.DoesNotContain("Lobby", boot);

        string lobby = Game.Run("wait 0.6", "show", "prefs");
        Assert.Contains("sound: title_bgm", lobby);
        Assert.Contains("Lobby/Root/FBConnectButtons/LaterButton: Later", lobby);
        Assert.Contains("Lobby/Root/BruceLeeEnter [enter]", lobby);
        Assert.Contains("Lobby/Root/ToolTip/text: ", lobby);
        Assert.DoesNotContain("InGame/Root", lobby);
        Assert.Contains("pkDia=15", lobby);
        Assert.Contains("pkCoin=0", lobby);
        Assert.Contains("playSound=on", lobby);
        Assert.Contains("\"help_7\":7", lobby);

        Assert.Contains("seed=9", Game.Run("wait 10", "click Lobby.OnClickConnectFBLaterButton", "prefs"));

        Game.Start("--prefs", prefs);
        string second = Game.Run("wait 2", "show", "prefs");
        Assert.Contains("checkFB=1", second);
        Assert.Contains("seed=9", second);
        Assert.Contains("Lobby/Root/ReadyButtons/PlayButton: PLAY", second);
        File.Delete(prefs);
    }
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Engine state is static: no parallel test runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
    [Fact]
    public void NpcDataRowIsReadAsTheFileHoldsIt()
    {
        // Bolo,2,7,0.90,0.45,67,12,10,220,70,130
        NPCData npc = DBManager.Instance().GetNpcData(2, 3);

        Assert.Equal("Bolo", npc.trainerName);
        Assert.Equal(2, npc.round);
        Assert.Equal(7, npc.clearCount);
        Assert.Equal(0.9f, npc.waitTime);
        Assert.Equal(130, npc.rewardCoin);
    }

    [Fact]
    public void RoundPastTheLastUsesTheLastRound()
    {
        NPCData last = DBManager.Instance().GetNpcData(4, 7);

        Assert.Same(last, DBManager.Instance().GetNpcData(9, 7));
        Assert.Null(DBManager.Instance().GetNpcData(1, 8));
    }

    [Fact]
    public void AbsentKeysGiveEmptyZeroAndNull()
    {
        PlayerPrefs.DeleteAll();

        Assert.Equal("", FileManager.LoadString("pkDia"));
        Assert.Equal(0, FileManager.LoadInt("bestScore"));
        Assert.Null(FileManager.LoadClass<Dictionary<string, int>>("helpData"));
    }

    [Fact]
    public void DictionaryComesBackAsSaved()
    {
        PlayerPrefs.DeleteAll();
        Dictionary<string, int> help = new Dictionary<string, int>();
        help.Add("help_1", 0);
        help.Add("help_2", 2);

        FileManager.SaveClass("helpData", help);
        Dictionary<string, int> loaded = FileManager.LoadClass<Dictionary<string, int>>("helpData");

        Assert.Equal(help, loaded);
    }

    [Fact]
    public void IntSavedIsReadAsString()
    {
        PlayerPrefs.DeleteAll();

        FileManager.Save("pkDia", "15");
        FileManager.Save("pkDia", 5);

        Assert.Equal(5, int.Parse(FileManager.LoadString("pkDia")));
        Assert.Equal(5, FileManager.LoadInt("pkDia"));
    }
}

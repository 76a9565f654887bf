/*
 * Tests the Ready screen's items and the shop by running text commands and reading snapshots,
 * saved prefs and live scene objects. PathOf builds an object's slash path up to its root, and At
 * uses it to find active objects under a path prefix, so counts of shown icons and text colours
 * can be checked directly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ReadyShopTests
{
    /// <summary>
    /// Recurses to the root, e.g. a Text under Root under Ready gives "Ready/Root/Text".
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>
    /// StartsWith matches by prefix, so the path picks up the object itself and every active object
    /// beneath it.
    /// </summary>
    static GameObject[] At(string path) { return EngineLoop.Objects().Where(o => PathOf(o.transform).StartsWith(path) && o.activeInHierarchy).ToArray(); }

    [Fact]
    public void ReadyEquipsTheSuperPunchAndStartsWithIt()
    {
        Game.Start();
        // A fresh start has 15 diamonds; the locked potion's details say it needs round 1.
        string ready = Game.Run("wait 2", "click GameController.LobbyToReady", "click Ready.ClickFeverPotionLock", "show");
        Assert.Contains("Ready/Root/Dia: 15\n", ready);
        Assert.Contains("Ready/Root/SuperPunchCost: 5\n", ready);
        Assert.Contains("Ready/Root/FeverPotionCost: 1100\n", ready);
        Assert.Contains("Ready/Root/BonusTimeCost: 900\n", ready);
        Assert.Contains("Ready/Root/ItemContent: Play round 1 once to unlock.", ready);

        string equipped = Game.Run("click Ready.EquipSuperPunch", "show");
        // Equipping takes the 5 diamond cost at once: 15 − 5 = 10, with 5 punch icons shown.
        Assert.Contains("Ready/Root/Dia: 10\n", equipped);
        Assert.Contains("Ready/Root/ItemTitle: SUPER PUNCH", equipped);
        Assert.Equal(5, At("Ready/Root/SuperPunchCount/").Length);
        // A second click unequips, returning the diamonds and removing the icons.
        Assert.Contains("Ready/Root/Dia: 15\n", Game.Run("click Ready.EquipSuperPunch", "show"));
        Assert.Empty(At("Ready/Root/SuperPunchCount/"));

        Assert.DoesNotContain("Ready/Root", Game.Run("click GameController.ReadyToLobby", "show"));
        Assert.Contains("Lobby/Root/Title", Game.Run("show"));
        // The item stays unequipped after going back to the lobby, so it is equipped again before
        // starting; the save then holds 10 diamonds and 5 super punches.
        string started = Game.Run("click GameController.LobbyToReady", "click Ready.EquipSuperPunch", "click Ready.StartGame", "wait 1", "show", "prefs");
        Assert.Contains("pkDia=10", started);
        Assert.Contains("superPunch=5", started);
        Assert.Equal(5, At("InGame/Root/SuperPunch/").Length);
    }

    [Fact]
    public void CoinItemsBeyondTheCoinsTurnRedAndLeadToTheCoinTab()
    {
        Game.Start();
        // A fresh start has no coins, so 0 − 1100 − 900 shows as −2,000.
        string equipped = Game.Run("wait 2", "click GameController.LobbyToReady", "click Ready.EquipFeverPotion", "click Ready.EquipBonusTime", "show");
        Assert.Contains("Ready/Root/Coin: -2,000", equipped);
        Assert.Equal(Color.red, At("Ready/Root/Coin")[0].GetComponent<Text>().color);

        // Starting while short opens the not-enough-coins popup.
        Assert.Contains("Ready/Root/NeedGoodsPopup/msg: Not enough coins.", Game.Run("click Ready.StartGame", "show"));

        // BuyGoods opens only the coin tab when coins are short.
        string shop = Game.Run("click Ready.BuyGoods", "show");
        Assert.Contains("Shop/CoinTab/CoinPack0/amount: 1,000", shop);
        Assert.DoesNotContain("DiaTab", shop);
    }

    [Fact]
    public void SuperPunchCostsTheMissingPunchesAndTooFewDiamondsLeadToTheDiamondTab()
    {
        string prefs = Path.GetTempFileName();
        // The save already holds 2 super punches, so filling up to 5 costs 3 diamonds.
        File.WriteAllText(prefs, "{\"seed\":\"9\",\"pkDia\":\"2\",\"superPunch\":\"2\"}");
        Game.Start("--prefs", prefs);
        string ready = Game.Run("wait 2", "click GameController.LobbyToReady", "click Ready.EquipSuperPunch", "show");
        Assert.Contains("Ready/Root/SuperPunchCost: 3\n", ready);
        // 2 diamonds − 3 leaves −1, shown in red.
        Assert.Contains("Ready/Root/Dia: -1\n", ready);
        Assert.Equal(Color.red, At("Ready/Root/Dia")[0].GetComponent<Text>().color);

        Assert.Contains("Ready/Root/NeedGoodsPopup/msg: Not enough diamonds.", Game.Run("click Ready.StartGame", "show"));
        // Short of diamonds, BuyGoods opens only the diamond tab.
        string shop = Game.Run("click Ready.BuyGoods", "show");
        Assert.Contains("Shop/DiaTab/DiaPack0/amount: 10", shop);
        Assert.DoesNotContain("CoinTab", shop);
        File.Delete(prefs);
    }

    [Fact]
    public void ShopBuysCoinsWithDiamondsAfterConfirming()
    {
        Game.Start();
        // Cancelling the coin purchase confirmation leaves the diamonds at 15.
        string cancelled = Game.Run("wait 2", "click GameController.LobbyToReady", "click Shop.ShowCoin", "click Shop.BuyCoin CoinPack0", "show",
            "click UICoinPurchasePopup.OnClickCancelButton", "show", "prefs");
        Assert.Contains("Shop/CoinPurchasePopup/coinCount: 1,000", cancelled);
        Assert.Contains("pkDia=15", cancelled);

        string bought = Game.Run("click Shop.BuyCoin CoinPack0", "click UICoinPurchasePopup.OnClickPurchaseButton", "show", "prefs");
        // Buying pack 0 costs 10 diamonds for 1000 coins: 15 − 10 = 5.
        Assert.Contains("pkDia=5", bought);
        Assert.Contains("pkCoin=1000", bought);
        Assert.Contains("Ready/Root/Dia: 5\n", bought);
        Assert.Contains("Ready/Root/Coin: 1,000", bought);

        // Five diamonds are not enough for pack 1.
        Assert.Contains("Shop/NeedDiaPopup/msg: Not enough diamonds.", Game.Run("click Shop.BuyCoin CoinPack1", "show"));

        Assert.DoesNotContain("Shop/ShopBack", Game.Run("click Shop.Hide", "show"));
    }

    [Fact]
    public void DiamondPacksAddOnlyWhatTheStorePays()
    {
        Game.Start();
        // Unless the test store is told to pay, the purchase is reported unpaid and no diamonds
        // are added.
        string unpaid = Game.Run("wait 2", "click GameController.LobbyToReady", "click Shop.ShowDia", "click Shop.BuyDia DiaPack1", "prefs");
        Assert.Contains("store: dia_pack_1 unpaid", unpaid);
        Assert.Contains("pkDia=15", unpaid);

        UnityPurchasing.PayNextPurchaseForTest();
        string paid = Game.Run("click Shop.BuyDia DiaPack1", "show", "prefs");
        // Pack 1 adds 55 once paid: 15 + 55 = 70.
        Assert.Contains("pkDia=70", paid);
        Assert.Contains("Ready/Root/Dia: 70\n", paid);

        Assert.Contains("Popups/NetworkErrorPopup/msg", Game.Run("offline", "click Shop.BuyDia DiaPack5", "wait 0.6", "show"));
        UnityPurchasing.PayNextPurchaseForTest();
        // The offline purchase fails with the network error; retrying online, with payment set,
        // adds pack 5: 70 + 1400 = 1470.
        Assert.Contains("pkDia=1470", Game.Run("online", "click UINetworkErrorPopup.OnClickRetryButton", "prefs"));
    }
}

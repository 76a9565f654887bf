/*
 * Runs the shop panel with a diamond tab and a coin tab. Diamonds are bought as in-app consumables
 * through GamePurchaseManager when the network is up. Coins are bought with diamonds after a
 * confirmation popup. After either purchase, the new balance is saved with FileManager, and the
 * shop texts, Ready's balances and Ready's item preview are refreshed.
 */
using UnityEngine;
using System.Globalization;

using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Shop : MonoBehaviour {
    [SerializeField] GameController gameCtrl;
    [SerializeField] GameObject back;
    [SerializeField] GameObject diaTab;
    [SerializeField] GameObject coinTab;
    [SerializeField] Text diaText;
    [SerializeField] Text coinText;

    [SerializeField] GameObject needDiaPopup;
    [SerializeField] GameObject coinPurchasePopup;

    [SerializeField]
    GamePurchaseManager gamePurchaseManager;

    [SerializeField] Ready ready;

    [SerializeField] InGame ingame;

    /// <summary>
    /// Balances are read from the saved values and shown with group separators; the purchase
    /// callbacks later parse these texts back.
    /// </summary>
    public void UpdateGoods()
    {
        int dia = int.Parse(FileManager.LoadString("pkDia"));
        string diaString = string.Format("{0:n0}", dia);
        diaText.text = diaString;
        int coin = int.Parse(FileManager.LoadString("pkCoin"));
        string coinString = string.Format("{0:n0}", coin);
        coinText.text = coinString;
    }

    public void Hide()
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_1");
        }

        back.SetActive(false);
        diaTab.SetActive(false);
        coinTab.SetActive(false);
    }

    public void ShowDia()
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        back.SetActive(true);
        diaTab.SetActive(true);
        coinTab.SetActive(false);
        UpdateGoods();
    }

    public void ShowCoin()
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        back.SetActive(true);
        coinTab.SetActive(true);
        diaTab.SetActive(false);
        UpdateGoods();
    }
    
    public void BuyDia(GameObject go)
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        if (GameNetworkManager.Instance.IsNetworking)
        {
            // The clicked entry's position among its siblings picks product IDs 0 to 5; any other
            // position leaves productId empty.
            int idx = go.transform.GetSiblingIndex();
            string productId = string.Empty;
            switch (idx)
            {
                case 0:
                    productId = GamePurchaseManager.m_Con_ProductID_0;
                    break;
                case 1:
                    productId = GamePurchaseManager.m_Con_ProductID_1;
                    break;
                case 2:
                    productId = GamePurchaseManager.m_Con_ProductID_2;
                    break;
                case 3:
                    productId = GamePurchaseManager.m_Con_ProductID_3;
                    break;
                case 4:
                    productId = GamePurchaseManager.m_Con_ProductID_4;
                    break;
                case 5:
                    productId = GamePurchaseManager.m_Con_ProductID_5;
                    break;
            }

            gamePurchaseManager.BuyConsumable(productId, (product) =>
            {
                Text[] texts = go.GetComponentsInChildren<Text>();

                // The new balance is the shown diamond text plus the amount in the entry's first
                // Text, so "1,200" + "500" saves 1700; AllowThousands lets the separators parse.
                int dia = int.Parse(diaText.text, NumberStyles.AllowThousands);
                dia += int.Parse(texts[0].text, NumberStyles.AllowThousands);
                FileManager.Save("pkDia", dia);
                UpdateGoods();
                ready.UpdateGoods();
                ready.UpdateEquipItems();
            });
        }
        else
        {      
            // Offline, the error popup is shown, and its retry action calls BuyDia again with the
            // same entry.
            StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, 
                                                        null,
                                                        ()=>
                                                        {
                                                            BuyDia(go);                                                           
                                                        }
                                                        ));
        }
    }

    public void BuyCoin(GameObject go)
    {
        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        // The entry's first Text holds the coin amount and the second its diamond price, in
        // hierarchy order.
        Text[] texts = go.GetComponentsInChildren<Text>();

        int dia = int.Parse(diaText.text, NumberStyles.AllowThousands);
        int needDia = int.Parse(texts[1].text, NumberStyles.AllowThousands); 

        // Too few diamonds shows needDiaPopup instead of the confirmation.
        if ( needDia > dia )
        {
            needDiaPopup.SetActive(true);
            return;
        }

        UICoinPurchasePopup popup = coinPurchasePopup.GetComponent<UICoinPurchasePopup>();
        popup.Show(true, go.transform.GetSiblingIndex(), texts[0].text, texts[1].text,
                () => {
                    Debug.Log(" coin = " + texts[0].text);
                    Debug.Log(" dia = " + texts[1].text);

                    // On confirm, dia is the value read at click time: with 300 diamonds, price
                    // 100 and "5,000" coins plus "1,000", pkCoin becomes 6000 and pkDia 200.
                    int prevCoin = int.Parse(coinText.text, NumberStyles.AllowThousands);
                    int addCoin = int.Parse(texts[0].text, NumberStyles.AllowThousands);
                    prevCoin += addCoin;
                    FileManager.Save("pkCoin", prevCoin.ToString());
                    dia -= needDia;
                    FileManager.Save("pkDia", dia.ToString());
                    UpdateGoods();
                    ready.UpdateGoods();
                    ready.UpdateEquipItems();
                });
    }
}

/*
 * Runs the pre-game screen where the player picks items before a round. It plays a Spine enter
 * animation that hands over to a looping idle and loads diamond and coin balances from
 * FileManager. The player can toggle a super punch refill paid in diamonds, and a fever potion and
 * bonus time paid in coins. Toggling only flips flags and previews the balance left after
 * purchase, red when negative. StartGame checks both balances; on success SaveGoods writes the
 * deducted balances, passes item counts to bruceLee and inGame, and clears the selections.
 */
using UnityEngine;


using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class Ready : MonoBehaviour
{
    [SerializeField] GameObject root;

    [SerializeField] GameObject enterBruceLee;
    SkeletonAnimation enterSka;

    [SerializeField] GameObject readyBruceLee;
    SkeletonAnimation readySka;
    [SerializeField] BruceLee bruceLee;
    [SerializeField] InGame inGame;
    [SerializeField] GameController gameCtrl;

    [SerializeField] bool checkPunch = false;
    [SerializeField] GameObject checkPunch1;
    [SerializeField] GameObject checkPunch2;

    [SerializeField] GameObject feverPotionLock;
    [SerializeField] bool checkPotion = false;
    [SerializeField] GameObject checkPotion1;
    [SerializeField] GameObject checkPotion2;

    [SerializeField] bool checkBonusTime = false;
    [SerializeField] GameObject checkBonusTime1;
    [SerializeField] GameObject checkBonusTime2;

    [SerializeField] GameObject PunchGo;
    [SerializeField] GameObject PotionGo;
    [SerializeField] GameObject BonusTimeGo;
    [SerializeField] GameObject needGoodsPopup;
    [SerializeField] Text popupMsg;
    [SerializeField] Shop shop;

    [SerializeField] Text diaText;
    [SerializeField] Text coinText;
    /// <summary>
    /// Normal colour for the balance texts; red replaces it whenever a shown balance is below zero.
    /// </summary>
    Color goodsTextColor = new Color(0.29411766f, 0.27450982f, 0.24313726f, 1.0f);
    /// <summary>
    /// Balances cached by UpdateGoods; the Equip previews and StartGame subtract from these rather
    /// than re-reading the saved values.
    /// </summary>
    int diaVal;
    int coinVal;
    [SerializeField] int feverPotionCoin = 1100;
    [SerializeField] int bonusTimeCoin = 900;

    [SerializeField] Text itemTitle;
    [SerializeField] Text itemContent;
    [SerializeField] GameObject noneItemContent;

    [SerializeField] GameObject superPunchCountGo;

    [SerializeField] Text superPunchCoinText;
    [SerializeField] Text feverPotionCoinText;
    [SerializeField] Text bonusTimeCoinText;

    /// <summary>
    /// remainPunchCount is the saved super punch count, and punchDiaCount is the diamond price to
    /// refill to five; for example, 2 saved costs 3 diamonds.
    /// </summary>
    int remainPunchCount;
    int punchDiaCount;

    /// <summary>
    /// Set by the UpdateEquip wrappers so the Equip methods redraw without toggling their flag or
    /// playing a sound.
    /// </summary>
    bool update;
    [SerializeField]
    bool selfShow;

    private void Awake()
    {
        enterSka = enterBruceLee.GetComponent<SkeletonAnimation>();
        enterSka.Initialize(true);
        // OnComplete listens here so the finished enter animation can switch to the idle skeleton.
        enterSka.state.Complete += OnComplete;

        readySka = readyBruceLee.GetComponent<SkeletonAnimation>();
        readySka.Initialize(true);

        // Flags start cleared whatever values were serialized.
        checkPunch = false;
        checkPotion = false;
        checkBonusTime = false;

        if (selfShow)
        {
            Show(true);
        }
    }

    /// <summary>
    /// Acts only on the end of the "enter" animation: the enter skeleton is set to "none" and the
    /// ready skeleton is shown looping "idle".
    /// </summary>
    void OnComplete(TrackEntry te)
    {
        if ("enter" == te.animation.name)
        {
            enterSka.state.SetAnimation(0, "none", false);
            readyBruceLee.SetActive(true);
            readySka.state.SetAnimation(0, "idle", true);
        }
    }

    void OnEnable()
    {
        
    }

    /// <summary>
    /// The stored values must parse as integers or int.Parse throws; "{0:n0}" adds group
    /// separators, so 12345 shows as "12,345" under an English culture.
    /// </summary>
    public void UpdateGoods()
    {
        diaVal = int.Parse(FileManager.LoadString("pkDia"));
        string diaString = string.Format("{0:n0}", diaVal);
        diaText.text = diaString;
        coinVal = int.Parse(FileManager.LoadString("pkCoin"));
        string coinString = string.Format("{0:n0}", coinVal);
        coinText.text = coinString;

        // Colours follow the raw balances here; the Equip methods later recolour them for the
        // preview.
        UpdateGoodsColor();
    }

    /// <summary>
    /// Reapplies the current selections to freshly loaded balances, such as after a purchase in the
    /// shop.
    /// </summary>
    public void UpdateEquipItems()
    {
        UpdateGoodsColor();

        UpdateEquipSuperPunch();
        UpdateEquipFeverPotion();
        UpdateEquipBonusTime();
    }

    public void Show( bool show )
    {
        root.SetActive(show);

        if (show)
        {
            if (gameCtrl.playMusic && !gameCtrl.titleBgm.playing)
            {
                gameCtrl.TitleBgm(true);
            }
            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("char_enter");
            }


            // The lock is only ever hidden here, once the "roundOnePlayed" value equals "played".
            string roundOnePlayed = FileManager.LoadString("roundOnePlayed");
            if ("played" == roundOnePlayed)
            {
                feverPotionLock.SetActive(false);
            }

            enterBruceLee.SetActive(true);
            enterSka.state.SetAnimation(0, "enter", false);

            // ResetItem runs before UpdateGoods because it clears the selections and rewrites
            // negative stored balances as zero, which UpdateGoods then reads.
            ResetItem();

            itemTitle.gameObject.SetActive(false);
            itemContent.gameObject.SetActive(false);
            noneItemContent.SetActive(true);

            feverPotionCoinText.text = feverPotionCoin.ToString();
            bonusTimeCoinText.text = bonusTimeCoin.ToString();

            remainPunchCount = FileManager.LoadInt("superPunch");
            // With 5 or more saved, the price is 0 or less, and EquipSuperPunch then ignores
            // clicks.
            punchDiaCount = (5 - remainPunchCount);
            superPunchCoinText.text = punchDiaCount.ToString();

            SetSuperPunch(remainPunchCount);

            UpdateGoods();
        }
        else
        {
            enterSka.state.SetAnimation(0, "none", false);
            readyBruceLee.SetActive(false);
        }
        
    }

    public void EquipSuperPunch()
    {
        // Nothing to buy when the punches are already full.
        if ( punchDiaCount < 1 )
        {
            return;
        }
        
        if (false == update)
        {
            checkPunch = !checkPunch;

            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("Button_1");
            }
        }

        int dia = diaVal;

        if (checkPunch)
        {
            checkPunch1.SetActive(true);
            checkPunch2.SetActive(true);
            dia -= punchDiaCount;
            // The preview shows all five punch icons as if the refill were bought; unchecking
            // shows the saved count again.
            SetSuperPunch(5);
        }
        else
        {
            checkPunch1.SetActive(false);
            checkPunch2.SetActive(false);
            SetSuperPunch(remainPunchCount);
        }

        string diaString = string.Format("{0:n0}", dia);
        diaText.text = diaString;

        // The item detail panel shows the placeholder only when no item is selected; if this item
        // was just cleared while another stays selected, the panel keeps its previous text.
        if (false == checkPunch && false == checkPotion && false == checkBonusTime)
        {
            itemTitle.gameObject.SetActive(false);
            itemContent.gameObject.SetActive(false);
            noneItemContent.SetActive(true);
        }
        else
        {
            if (checkPunch)
            {
                noneItemContent.SetActive(false);
                itemTitle.gameObject.SetActive(true);
                itemContent.gameObject.SetActive(true);
                // Position 0 in the title and content LocalLang arrays is used for the super
                // punch, 1 for the fever potion and 2 for bonus time.
                itemTitle.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 0);
                itemContent.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 0);
            }
        }

        // Red warns that the selection costs more diamonds than the player has.
        if (dia < 0)
        {
            diaText.color = Color.red;
        }
        else
        {
            diaText.color = goodsTextColor;
        }
    }

    public void EquipFeverPotion()
    {
        if (false == update)
        {
            checkPotion = !checkPotion;

            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("Button_1");
            }
        }

        int coin = coinVal;

        // Both coin items share one balance, so the preview also subtracts the other item when it
        // is selected: coinVal 1500 with both on gives 1500 - 1100 - 900 = -500, shown red.
        if (checkPotion)
        {
            checkPotion1.SetActive(true);
            checkPotion2.SetActive(true);
            coin -= feverPotionCoin;

            if (checkBonusTime)
            {
                coin -= bonusTimeCoin;
            }
        }
        else
        {
            checkPotion1.SetActive(false);
            checkPotion2.SetActive(false);

            if (checkBonusTime)
            {
                coin -= bonusTimeCoin;
            }
        }

        string coinString = string.Format("{0:n0}", coin);
        coinText.text = coinString;

        if (false == checkPunch && false == checkPotion && false == checkBonusTime)
        {
            itemTitle.gameObject.SetActive(false);
            itemContent.gameObject.SetActive(false);
            noneItemContent.SetActive(true);
        }
        else
        {
            if (checkPotion)
            {
                noneItemContent.SetActive(false);
                itemTitle.gameObject.SetActive(true);
                itemContent.gameObject.SetActive(true);
                itemTitle.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 1);
                itemContent.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 1);
            }
        }

        if (coin < 0)
        {
            coinText.color = Color.red;
        }
        else
        {
            coinText.color = goodsTextColor;
        }
    }

    public void EquipBonusTime()
    {
        if (false == update)
        {
            checkBonusTime = !checkBonusTime;

            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("Button_1");
            }
        }

        int coin = coinVal;

        // Mirror of EquipFeverPotion with the roles swapped; the coin preview again includes both
        // coin items.
        if (checkBonusTime)
        {
            checkBonusTime1.SetActive(true);
            checkBonusTime2.SetActive(true);
            coin -= bonusTimeCoin;

            if (checkPotion)
            {
                coin -= feverPotionCoin;
            }
        }
        else
        {
            checkBonusTime1.SetActive(false);
            checkBonusTime2.SetActive(false);

            if (checkPotion)
            {
                coin -= feverPotionCoin;
            }
        }

        string coinString = string.Format("{0:n0}", coin);
        coinText.text = coinString;

        if (false == checkPunch && false == checkPotion && false == checkBonusTime)
        {
            itemTitle.gameObject.SetActive(false);
            itemContent.gameObject.SetActive(false);
            noneItemContent.SetActive(true);
        }
        else
        {
            if (checkBonusTime)
            {
                noneItemContent.SetActive(false);
                itemTitle.gameObject.SetActive(true);
                itemContent.gameObject.SetActive(true);
                itemTitle.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 2);
                itemContent.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 2);
            }
        }

        if (coin < 0)
        {
            coinText.color = Color.red;
        }
        else
        {
            coinText.color = goodsTextColor;
        }
    }

    /// <summary>
    /// Shows the fever potion title with content entry 3 instead of 1, used while the potion is
    /// still locked.
    /// </summary>
    public void ClickFeverPotionLock()
    {
        noneItemContent.SetActive(false);
        itemTitle.gameObject.SetActive(true);
        itemContent.gameObject.SetActive(true);
        itemTitle.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 1);
        itemContent.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 3);
    }

    /// <summary>
    /// Recomputes the total cost from the cached balances. A diamond shortage is reported first
    /// with popup message 0, a coin shortage with message 1, and the game starts only when both
    /// stay at or above zero.
    /// </summary>
    public void StartGame()
    {

        if (gameCtrl.playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        int dia = diaVal;
        int coin = coinVal;
        if (checkPunch)
        {
            dia -= punchDiaCount;
        }
        if (checkPotion)
        {
            coin -= feverPotionCoin;
        }
        if (checkBonusTime)
        {
            coin -= bonusTimeCoin;
        }

        if (dia < 0)
        {
            needGoodsPopup.SetActive(true);
            popupMsg.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 0);
        }
        else if (coin < 0)
        {
            needGoodsPopup.SetActive(true);
            popupMsg.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 1);
        }
        else
        {
            SaveGoods();
            gameCtrl.StartGame();
        }
    }

    /// <summary>
    /// Writes the deducted balances without checking them again, so callers must ensure they are
    /// affordable, as StartGame does. A bought refill gives remainPunchCount + punchDiaCount, which
    /// is 5; the fever potion counts as 1 and bonus time as 5.
    /// </summary>
    public void SaveGoods()
    {
        int dia = diaVal;
        int coin = coinVal;

        int superPunch = 0;
        int feverPotion = 0;
        int bonusTime = 0;
        if (checkPunch)
        {
            dia -= punchDiaCount;
            superPunch = remainPunchCount + punchDiaCount;
        }
        else
        {
            superPunch = remainPunchCount;
        }

        if (checkPotion)
        {
            coin -= feverPotionCoin;
            feverPotion = 1;
        }
        if (checkBonusTime)
        {
            coin -= bonusTimeCoin;
            bonusTime = 5;
        }

        FileManager.Save("pkDia", dia.ToString());
        FileManager.Save("pkCoin", coin.ToString());
        FileManager.Save("superPunch", superPunch);

        // The same counts go to the character and to the in-game display before the selections are
        // cleared.
        bruceLee.SetItem(superPunch, feverPotion, bonusTime);
        inGame.SetSuperPunch(superPunch);

        ResetItem();
    }

    /// <summary>
    /// Clears all three selections and their checkmarks, and rewrites any negative stored balance
    /// as 0; diaVal and coinVal are not reloaded here.
    /// </summary>
    public void ResetItem()
    {
        checkPunch = false;
        checkPotion = false;
        checkBonusTime = false;
        checkPunch1.SetActive(false);
        checkPunch2.SetActive(false);
        checkPotion1.SetActive(false);
        checkPotion2.SetActive(false);
        checkBonusTime1.SetActive(false);
        checkBonusTime2.SetActive(false);

        string pkDia = FileManager.LoadString("pkDia");
        int dia = int.Parse(pkDia);
        if (dia < 0)
        {
            FileManager.Save("pkDia", "0");
        }
        string pkCoin = FileManager.LoadString("pkCoin");
        int coin = int.Parse(pkCoin);
        if (coin < 0)
        {
            FileManager.Save("pkCoin", "0");
        }
    }

    /// <summary>
    /// Opens the shop tab for the currency that is short, checking diamonds first, and closes the
    /// popup; when both balances suffice, nothing happens.
    /// </summary>
    public void BuyGoods()
    {
        int dia = diaVal;
        int coin = coinVal;
        if (checkPunch)
        {
            dia -= punchDiaCount;
        }
        if (checkPotion)
        {
            coin -= feverPotionCoin;
        }
        if (checkBonusTime)
        {
            coin -= bonusTimeCoin;
        }

        if (dia < 0)
        {
            shop.ShowDia();
            needGoodsPopup.SetActive(false);
        }
        else if (coin < 0)
        {
            shop.ShowCoin();
            needGoodsPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Each wrapper sets update around its Equip call so the flag stays as it was; update is
    /// cleared afterwards, so later button clicks toggle again.
    /// </summary>
    public void UpdateEquipSuperPunch()
    {
        update = true;
        EquipSuperPunch();
        update = false;
    }

    public void UpdateEquipFeverPotion()
    {
        update = true;
        EquipFeverPotion();
        update = false;
    }

    public void UpdateEquipBonusTime()
    {
        update = true;
        EquipBonusTime();
        update = false;
    }

    void UpdateGoodsColor()
    {
        if (diaVal < 0)
        {
            diaText.color = Color.red;
        }
        else
        {
            diaText.color = goodsTextColor;
        }
        if (coinVal < 0)
        {
            coinText.color = Color.red;
        }
        else
        {
            coinText.color = goodsTextColor;
        }
    }

    /// <summary>
    /// Hides every child of superPunchCountGo, then shows the first count of them; count must not
    /// exceed the child count or GetChild throws, and zero or less leaves all hidden.
    /// </summary>
    public void SetSuperPunch(int count)
    {
        StaticFuc.SetActiveChilds(superPunchCountGo, false);
        for (int i = 0; i < count; ++i)
        {
            superPunchCountGo.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}

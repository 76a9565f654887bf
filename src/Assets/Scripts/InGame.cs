/*
 * Runs one round of play: the Spine ready/go intro, scoring of each hit, the fever and bonus-time
 * hand-offs, and the retry/revive panel when the player fails. Awake subscribes shared Spine
 * callbacks, so finishing "ready" plays "go", and finishing "go" starts the NPCs and enables
 * attacks. CalcScore, the fever methods and the retry/revive paths share the counters feverPoint,
 * totalScore, comboCount and hitCount, and Show(false) zeroes them. Retries spend saved coins and
 * revives spend saved diamonds. NextStage snapshots score and hits into the trainer fields, and
 * SetRetryGame restores that snapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using UnityEngine.Advertisements;

public class InGame : MonoBehaviour {

    /// <summary>
    /// Fever points added per Perfect judgement; CalcScore skips this while bruceLee is in bonus
    /// time.
    /// </summary>
    [SerializeField]
    int perfectFeverPoint = 3;
    [SerializeField]
    int greatFeverPoint = 2;
    [SerializeField]
    int goodfeverPoint = 1;
    // test fever point increase UI
    [SerializeField]
    int test_fever_point = 0;

    /// <summary>
    /// ShowRevive keeps offering the panel while either retryCount or reviveCount is below its cap;
    /// both counts reset in Show(true).
    /// </summary>
    const int MAX_RETRY_COUNT = 3;
    const int MAX_REVIVE_COUNT = 2;
    /// <summary>
    /// Coins deducted by Retry and RecieveAdsReward, and also passed to revive.Show as the
    /// displayed price.
    /// </summary>
    const int RETRY_COIN_COUNT = 1000;
    const int REVIVE_DIA_COUNT = 10;
    /// <summary>
    /// Added by a finished rewarded ad; at 1000 each, the credit followed by RecieveAdsReward's
    /// deduction leaves the balance where it was before the ad.
    /// </summary>
    const int SHOW_AD_REWARD_COIN_COUNT = 1000;

    [SerializeField]
    GameObject root;
    [SerializeField]
    GameController gameCtrl;

    [SerializeField]
    FeverGame feverGame;

    [SerializeField]
    BruceLeeEnter bruceLeeEnter;
    [SerializeField]
    BruceLee bruceLee;
    [SerializeField]
    NPCController npcCtrl;
    [SerializeField]
    GameObject readyGoGo;
    [SerializeField]
    Background background;
    [SerializeField]
    GameObject pauseButton;
    [SerializeField]
    GameObject pausePopup;

    /// <summary>
    /// Keyed "Perfect", "Great" and "Good"; CalcScore indexes these keys directly, so a missing
    /// entry throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, JudgeData> judgeData;
    [SerializeField]
    UIJudge uiJudge;
    [SerializeField]
    UIHitCount uiHitCount;
    [SerializeField]
    UICombo uiCombo;
    //last hit count
    [SerializeField]
    UILastHitCount uiLastHitCount;
    
    [SerializeField]
    Slider feverSlider;
    [SerializeField]
    Slider clearSlider;
    //text
    [SerializeField]
    Text roundText;
    [SerializeField]
    Text totalScoreText;
    [SerializeField]
    Text curScoreText;
    [SerializeField]
    Text bonusComboText;
    //count
    [SerializeField]
    int feverPoint;
    [SerializeField]
    int totalScore;
    [SerializeField]
    int comboCount;
    [SerializeField]
    int hitCount;
    //trainer count
    [SerializeField]
    int trainerTotalScore;
    [SerializeField]
    int trainerHitCount;

    //attack button
    [SerializeField]
    GameObject attackButton;

    //super Punch
    [SerializeField]
    GameObject superPunch;
    /// <summary>
    /// Kept within 0..5 and shown as that many active leading children of superPunch.
    /// </summary>
    int superPunchCount;

    //revive
    [SerializeField]
    Revive revive;

    //shop
    [SerializeField]
    Shop shop;

    //need goods popup
    [SerializeField]
    GameObject needGoodsPopup;
    [SerializeField]
    Text popupMsg;

    // howtoplay
    [SerializeField]
    GameObject howToPlay;
    [SerializeField]
    GameObject howToPlayStage;

    //fever
    [SerializeField]
    SkeletonAnimation feverStartSka;
    [SerializeField]
    FeverGlare feverGlare;

    // bonus time
    [SerializeField]
    SkeletonAnimation bonus5HitSka;

    // retry
    [SerializeField]
    int retryCount;
    // revive
    [SerializeField]
    int reviveCount;

    //reward
    [SerializeField]
    int rewardCoinCount;
    [SerializeField]
    bool rewardCoin;
    [SerializeField]
    bool rewardSuperPunch;

    // judge
    [SerializeField]
    float FirstAttackDoubleElapsedTime;

    [SerializeField]
    GameObject adsRewardPopup;
    [SerializeField]
    GameObject pauseToStart;
    
    /// <summary>
    /// The three skeletons share OnStart, OnComplete and OnEvent, which tell them apart only by
    /// animation or event name.
    /// </summary>
    void Awake()
    {
        SkeletonAnimation ska = readyGoGo.GetComponent<SkeletonAnimation>();
        ska.Initialize(true);

        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;

        // Hidden until ReadyGo activates it.
        readyGoGo.SetActive(false);

        //featrue start
        feverStartSka.Initialize(true);
        feverStartSka.state.Start += OnStart;
        feverStartSka.state.Complete += OnComplete;

        // featrue add 5 hit
        bonus5HitSka.Initialize(true);
        bonus5HitSka.state.Complete += OnComplete;
        bonus5HitSka.state.Event += OnEvent;
    }

	// Use this for initialization
	void Start () {
        // Loaded here, so CalcScore cannot judge a hit before Start has run.
        judgeData = DBManager.Instance().GetJudgeData();

        ShowHitCount(false);
        totalScoreText.text = string.Empty;
        bonusComboText.text = "+" + 0 + "%";
        curScoreText.text = "0";

        feverPoint = 0;
        totalScore = 0;
        comboCount = 0;
        hitCount = 0;
    }
    private void OnStart(TrackEntry te)
    {
        string name = te.animation.name;

        if ("fever_in" == name)
        {
            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("fever");
            }
        }
    }
    /// <summary>
    /// Each completed one-shot animation advances its chain: ready to go to game start, fever_in to
    /// fever_out plus glare, and bonustime to bonus play.
    /// </summary>
    private void OnComplete(TrackEntry te)
    {
        string name = te.animation.name;

        if("ready" == name)
        {
            SkeletonAnimation readyGoGoSka = readyGoGo.GetComponent<SkeletonAnimation>();
            // The intro's second half; its completion is handled in the "go" branch below.
            readyGoGoSka.state.SetAnimation(0, "go", false);
        }
        else if ("go" == name)
        {
            // Attacks and the pause button become available only here, after the full intro, since
            // Show(true) hides the pause button.
            npcCtrl.StartGame();
            bruceLee.SetAttackable(true);
            pauseButton.SetActive(true);
        }
        else if ("fever_in" == name || "bonustime" == name)
        {
            if ("fever_in" == name)
            {
                // The fever game itself starts later, in OnFeverGlareComplete, when the glare
                // ends.
                feverStartSka.state.SetAnimation(0, "fever_out", false);
                feverGlare.gameObject.SetActive(true);
                feverGlare.StartGlare();
                background.ChangeFade("fever");
            }
            else
            {
                // Reached after BonusTimeAnimation, which ShowRevive uses when no retry or revive
                // is left and a bonus item remains.
                bruceLee.StartBonusTime();
                npcCtrl.BonusTime();
            }
        }
    }
    /// <summary>
    /// Event names are capitalised ("Ready", "Go") unlike the animation names that OnComplete
    /// matches.
    /// </summary>
    private void OnEvent(TrackEntry te, Spine.Event e)
    {
        if("Ready" == e.Data.name)
        {
            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("Ready");
            }                
        }
        else if ("Go" == e.Data.name)
        {
            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("Go");
            }
        }
        else if ("bonus_time" == e.Data.name)
        {
            if (gameCtrl.playSound)
            {
                AudioManager.Main.PlayNewSound("bonus_time");
            }
        }
    }
    /// <summary>
    /// Hands the current combo and total score to feverGame and hides this root; FeverToInGameData
    /// and EndFever bring control back.
    /// </summary>
    public void OnFeverGlareComplete()
    {
        feverGlare.gameObject.SetActive(false);
        feverGame.Show(true);
        feverGame.StartFever(comboCount, totalScore);
        bruceLee.SetupFever();
        npcCtrl.SetupFever();
        root.SetActive(false);
    }

    /// <summary>
    /// Starts the intro chain that OnComplete continues.
    /// </summary>
    public void ReadyGo()
    {
        readyGoGo.SetActive(true);

        SkeletonAnimation ska = readyGoGo.GetComponent<SkeletonAnimation>();
        ska.state.SetAnimation(0, "ready", false);
    }

    /// <summary>
    /// Out-of-range counts are ignored and the old count stays. With count 3, all children are
    /// hidden and then children 0 to 2 are shown.
    /// </summary>
    public void SetSuperPunch(int count)
    {
        if (count < 0)
            return;

        if (count > 5)
            return;

        superPunchCount = count;
        StaticFuc.SetActiveChilds(superPunch, false);
        for (int i = 0; i < count; i++)
        {
            superPunch.transform.GetChild(i).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Clamps after adding: 4 plus 3 gives 5, and 1 plus -2 gives 0.
    /// </summary>
    public void AddSuperPunch(int count)
    {
        superPunchCount += count;

        if (superPunchCount < 0)
            superPunchCount = 0;

        if (superPunchCount > 5)
            superPunchCount = 5;

        StaticFuc.SetActiveChilds(superPunch, false);
        for (int i = 0; i < superPunchCount; i++)
        {
            superPunch.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void BruceLeeEnterCompletete()
    {
        bruceLeeEnter.gameObject.SetActive(false);
        bruceLee.gameObject.SetActive(true);
        bruceLee.PlayAnimation("idle", true);
    }

    /// <summary>
    /// Uses the NPCData of the current round and stage; the clear bar is emptied and the fever bar
    /// shows the current feverPoint.
    /// </summary>
    public void SetupSliders()
    {
        NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());

        ClearNpcCountSlider(npcData.clearCount);
        ClearFeverPoint(npcData.needFeverPoint);
    }

    public void Show(bool show)
    {

        // Per-session caps and reward flags start over each time the round screen is shown.
        if (show)
        {
            retryCount = 0;
            reviveCount = 0;
            rewardCoinCount = 0;
            rewardCoin = false;
            rewardSuperPunch = false;

            pauseButton.SetActive(false);

            SetupSliders();



            roundText.text = gameCtrl.GetRound().ToString();

            bruceLee.StartGame();

            bruceLeeEnter.gameObject.SetActive(true);
            bruceLeeEnter.Enter();

            // Round 2, stage 3 gives the event name "Round_2_3".
            UnityAnalyticsManager.m_instance.CustomEvent("Round_" + gameCtrl.GetRound() + "_" + gameCtrl.GetStage());
        }
        else
        {
            bruceLee.gameObject.SetActive(false);
            bruceLeeEnter.gameObject.SetActive(false);
            readyGoGo.SetActive(false);
            uiLastHitCount.gameObject.SetActive(false);
            ShowHitCount(false);
            uiCombo.Reset();
            uiHitCount.Reset();
            uiHitCount.Hide();

            totalScoreText.text = "0";
            curScoreText.text = "0";
            bonusComboText.text = "+" + 0 + "%";

            feverPoint = 0;
            totalScore = 0;
            comboCount = 0;
            hitCount = 0;
        }

        root.SetActive(show);
    }


    /// <summary>
    /// NPCController 에서 호출
    /// </summary>
    public void StartFever()
    {
        // Zeroes feverPoint; the glare and fever game follow from the fever_in completion in
        // OnComplete.
        bruceLee.StartFever();
        feverStartSka.gameObject.SetActive(true);
        feverStartSka.state.SetAnimation(0, "fever_in", false);
        pauseButton.SetActive(false);
        feverPoint = 0;
    }

    /// <summary>
    /// use Potion button
    /// </summary>
    public void PotionStartFever()
    {
        // Enters the fever game at once, with no fever_in animation or glare.
        bruceLee.StartFever();
        pauseButton.SetActive(false);
        background.ChangeFade("fever");
        feverGame.Show(true);
        feverGame.StartFever(comboCount, totalScore);
        npcCtrl.SetupFever();
        root.SetActive(false);
        feverPoint = 0;
    }

    /// <summary>
    /// feverGame -> InGame data
    /// </summary>
    /// <param name="comboCount"></param>
    /// <param name="totalScore"></param>
    public void FeverToInGameData(int comboCount, int totalScore)
    {
        // Overwrites combo and score with the fever game's results; hitCount is not touched.
        this.comboCount = comboCount;
        uiCombo.SetComboCount(comboCount);

        this.totalScore = totalScore;
        totalScoreText.text = totalScore.ToString();
    }

    /// <summary>
    /// FeverGame -> InGame
    /// </summary>
    public void EndFever()
    {
        // The fever bar is emptied because feverPoint is zeroed before ClearFeverPoint redraws it.
        bruceLee.gameObject.SetActive(true);
        bruceLee.EndFever();

        root.SetActive(true);

        pauseButton.SetActive(true);
        uiCombo.PlayEffect(comboCount);

        NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());
        feverPoint = 0;
        ClearFeverPoint(npcData.needFeverPoint);
    }

    public int GetComboCount()
    {
        return comboCount;
    }
    public void SetComboCount(int count)
    {
        comboCount = count;
    }

    /// <summary>
    /// 판정 계산
    /// </summary>
    /// <param name="elapsedTime"></param>
    /// <param name="doubleAttack"></param>
    public void CalcScore(float elapsedTime, bool doubleAttack = false)
    {
        // Captured before scoring so that no judgement adds fever points during bonus time.
        bool bBonusTime = bruceLee.IsBonusTime(); //preventing the increase of the gage during bonustime

        NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());

        // Incremented before judging, so this hit counts toward its own combo multiplier; hitCount
        // rises even on a Not Good hit.
        comboCount++;
        hitCount++;
        int score = npcData.score;
        // Doubles only the base; the judgement bonus below is still taken from the undoubled
        // npcData.score.
        if (doubleAttack)
        {
            score = score * 2;
            elapsedTime = FirstAttackDoubleElapsedTime;
        }

        // Tiers are tested Perfect, Great, Good in that order and the first threshold the time
        // does not exceed wins; only Perfect and Great raise rewardCoinCount.
        if (elapsedTime <= judgeData["Perfect"].judgeTimeMin) {
            score = score + (int)(npcData.score * judgeData["Perfect"].bonusRate / 100f);

            if (!bBonusTime)
                feverPoint += perfectFeverPoint;

            background.ShakeCamera();
            uiJudge.PlayEffect(2);

            npcCtrl.PlayEffect("hit_perfect");

            rewardCoinCount++;
        }
        else if (elapsedTime <= judgeData["Great"].judgeTimeMin)
        {
            score = score + (int)(npcData.score * judgeData["Great"].bonusRate / 100f);

            if (!bBonusTime)
                feverPoint += greatFeverPoint;

            uiJudge.PlayEffect(1);

            npcCtrl.PlayEffect("hit_good+great");

            rewardCoinCount++;
        }
        else if (elapsedTime <= judgeData["Good"].judgeTimeMin)
        {
            score = score + (int)(npcData.score * judgeData["Good"].bonusRate / 100f);

            if (!bBonusTime)
                feverPoint += goodfeverPoint;

            uiJudge.PlayEffect(0);

            npcCtrl.PlayEffect("hit_good+great");
        }
        else {
            Debug.Log("~~~~~~~~~~~~~~  Not Good  ~~~~~~~~~~~~~~ ");
            // npcHit normal add
            npcCtrl.PlayEffect("hit_normal");
            // With comboCount at 0, the combo bonus below adds nothing to this hit.
            comboCount = 0;
        }

        // Example: base 100, Perfect bonusRate 50 gives 150; at comboCount 4 this adds
        // (int)(150*4*0.05)=30, so 180.
        score = score + (int)(score * comboCount * 0.05f);

        totalScore += score;
        totalScoreText.text = totalScore.ToString();
        uiHitCount.PlayEffect(hitCount);


        uiCombo.PlayEffect(comboCount);

        curScoreText.text = score.ToString();
        // Same 5% per combo as the multiplier above; comboCount 4 shows "+20%".
        bonusComboText.text = "+" + comboCount * 5 + "%";

        // test_fever_point is added on every hit, bonus time included.
        feverPoint += test_fever_point;
        feverSlider.value = feverPoint;
        // Only flags bruceLee; fever itself starts through StartFever or PotionStartFever.
        if(feverPoint >= npcData.needFeverPoint)
        {
            bruceLee.SetCheckFever(true);
        }
    }


    /// <summary>
    /// Breaks the combo and plays a normal hit with no score change.
    /// </summary>
    public void CalcCrashPower()
    {
        comboCount = 0;

        // hit_normal add
        npcCtrl.PlayEffect("hit_normal");

        uiCombo.PlayEffect(comboCount);
    }
    public void SetFirstAttackDoubleBoard(float elapsedTime)
    {
        FirstAttackDoubleElapsedTime = elapsedTime;
    }
    public void AddFeverCombo()
    {

    }

    /// <summary>
    /// Same threshold test CalcScore uses to flag fever.
    /// </summary>
    public bool CheckFever()
    {
        NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());
        if (feverPoint >= npcData.needFeverPoint)
        {
            return true;
        }
        return false;
    }

    public void ClearNpcCountSlider(int max)
    {
        clearSlider.minValue = 0;
        clearSlider.maxValue = max;
        clearSlider.value = 0f;
    }
    public void SetNpcCountSlider(int count)
    {
        clearSlider.value = count;
    }

    /// <summary>
    /// Sets the range to 0..max and shows the current feverPoint; callers zero feverPoint first to
    /// empty the bar.
    /// </summary>
    private void ClearFeverPoint(int max)
    {
        feverSlider.minValue = 0;
        feverSlider.maxValue = max;
        feverSlider.value = feverPoint;
    }
    public void ShowHitCount(bool show)
    {
        uiHitCount.gameObject.SetActive(show);
    }

    public void Miss()
    {
        uiJudge.PlayEffect(3);
    }

    public void HidePauseButton()
    {
        pauseButton.SetActive(false);
    }
    /// <summary>
    /// Example: reviveCount 2 and retryCount 1 still show the panel, with bRetry true and bRevive
    /// false. With both caps reached, a remaining bonus-time item leads to bonus play, and
    /// otherwise to the result screen.
    /// </summary>
    public void ShowRevive(bool show)
    {
        //재도전 코인 만족 + 재도전 횟수 만족
        if (reviveCount < MAX_REVIVE_COUNT || retryCount < MAX_RETRY_COUNT)
        {
            bool bRetry = (retryCount < MAX_RETRY_COUNT);
            bool bRevive = (reviveCount < MAX_REVIVE_COUNT);

            pauseButton.SetActive(false);
            revive.Show(show, RETRY_COIN_COUNT, bRetry, bRevive);
        }
        else
        {
            int iBonusTimrItem = bruceLee.GetBonusTimeItem();
            if(iBonusTimrItem > 0)
            {
                BonusTimeAnimation();
            }
            else
            {
                gameCtrl.ShowResult();
            }
            
        }

    }

    //보너스 5 히트 시켜주기
    public void BonusTimeAnimation()
    {
        // The "bonustime" completion in OnComplete then starts the bonus on bruceLee and the NPCs.
        HideLastHitCount();

        bonus5HitSka.gameObject.SetActive(true);
        bonus5HitSka.state.SetAnimation(0, "bonustime", false);
    }

    /// <summary>
    /// ui -> retry
    /// </summary>
    public void Retry()
    {
        if(gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        // The coin balance is stored as a string and parsed here.
        string strCurCoin = FileManager.LoadString("pkCoin");
        int curcoin = int.Parse(strCurCoin);

        //재도전
        if (curcoin >= RETRY_COIN_COUNT)
        {
            // With enough coins the retry happens at once; otherwise the ad path below has to add
            // coins first.
            curcoin = curcoin - RETRY_COIN_COUNT;

            SetRetryGame(curcoin);
        }
        //광고 보기 팝업
        else
        {
            if (GameNetworkManager.Instance.IsNetworking)
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = delegate (ShowResult result) {
                    // Runs for every ad result, before the switch.
                    root.GetComponent<AllPausePlay>().PausePlay();
                    switch (result)
                        {
                            case ShowResult.Finished:
                                // The retry itself waits until the player confirms this popup
                                // through RecieveAdsReward.
                                adsRewardPopup.SetActive(true);
                                curcoin = curcoin + SHOW_AD_REWARD_COIN_COUNT;
                                FileManager.Save("pkCoin", curcoin.ToString());
				                revive.StopWait();                            
                                break;
                            case ShowResult.Skipped:
                                break;
                            case ShowResult.Failed:
                                break;
                        }
                    return;
                    };
			    UnityAdsManager.Instance.ShowRewardedAd(options);
            }
            else
            {
                revive.StopWait();

                // Offline: one popup callback calls Retry again and the other restarts the revive
                // countdown.
                StartCoroutine(gameCtrl.ShowNetworkErrorPopup(true, revive.gameObject
                , delegate ()
                {
                    Retry();
                }, delegate ()
                {
                    revive.ReStartWait();
                }));
            }
            
        }
        
    }

    /// <summary>
    /// revive bruceLee & npc
    /// </summary>
    public void Revive()
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }

        string strCurDia = FileManager.LoadString("pkDia");
        int curDia = int.Parse(strCurDia);

        // On success both sides revive, the fever bar empties, reviveCount counts toward its cap
        // and the panel closes.
        if (curDia >= REVIVE_DIA_COUNT)
        {
            curDia -= REVIVE_DIA_COUNT;
            FileManager.Save("pkDia", curDia);
            pauseButton.SetActive(true);

            bruceLee.Revive();
            npcCtrl.Revive();
            feverPoint = 0;
            NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());
            ClearFeverPoint(npcData.needFeverPoint);

            reviveCount++;

            UnityAnalyticsManager.m_instance.CustomEvent("Use_Dia");
            revive.Show(false, RETRY_COIN_COUNT);

            HideLastHitCount();
        }
        else
        {
            // Not enough diamonds: the need-goods popup opens and the revive countdown stops until
            // BuyCancel or CloseShop restarts it.
            needGoodsPopup.SetActive(true);
            Debug.Log(" Ingame Revive reqdia " + REVIVE_DIA_COUNT);
            popupMsg.GetComponent<LocalLang>().ChangeLang(DataManager.Lang, 0);
            revive.StopWait();
        }

        // The combo is cleared whether or not the revive succeeded.
        uiCombo.PlayEffect(0);
        comboCount = 0;
    }

    /// <summary>
    /// shop buyDia
    /// </summary>
    public void BuyDia()
    {
        // The revive countdown stays stopped while the shop is open; CloseShop restarts it.
        shop.ShowDia();

        needGoodsPopup.SetActive(false);
        revive.StopWait();
    }

    /// <summary>
    /// cancel buyDia
    /// </summary>
    public void BuyCancel()
    {
        needGoodsPopup.SetActive(false);
        revive.ReStartWait();
    }

    /// <summary>
    /// shop close
    /// </summary>
    public void CloseShop()
    {
        revive.ReStartWait();
    }

    //reward
    public void CalcRewardStage(int round, int stage)
    {
        // Example: rewardCoinCount 6 over clearCount 20 gives 0.3, so coins are granted. The
        // division is in float, so clearCount 0 gives Infinity (granted) or NaN (not granted when
        // rewardCoinCount is also 0).
        NPCData npcData = DBManager.Instance().GetNpcData(round, stage);

        float percentCoin = rewardCoinCount;
        float per = percentCoin / npcData.clearCount;

        //30%이상 클리어 시 코인 드랍
        if(per >= 0.3f)
        {
            rewardCoin = true;

            string curCoin = FileManager.LoadString("pkCoin");
            int count = int.Parse(curCoin);
            count = count + npcData.rewardCoin;
            FileManager.Save("pkCoin", count.ToString());
        }
    }
    /// <summary>
    /// retry, nextstage시 사용
    /// </summary>
    public void ResetRewardStage()
    {
        // Clears the per-stage coin tally and reward flags; SetRetryGame calls it.
        rewardCoinCount = 0;
        rewardCoin = false;
        rewardSuperPunch = false;
    }

    public bool GetRewardCoin()
    {
        return rewardCoin;
    }
    public bool GetRewardSuperPunch()
    {
        return rewardSuperPunch;
    }

    public void ResetGame()
    {
        // Clears the snapshot, so a retry before any NextStage restores zero score and hits.
        trainerHitCount = 0;
        trainerTotalScore = 0;
    }

    public void NextStage(int round, int trainer)
    {
        // Snapshots score and hits at the stage start, for SetRetryGame to restore.
        trainerTotalScore = totalScore;
        trainerHitCount = hitCount;
        if (rewardCoin)
        {
            npcCtrl.PlayCoinSack("drop");
        }

        // Set on every stage advance, unlike rewardCoin, which depends on CalcRewardStage.
        rewardSuperPunch = true;
        npcCtrl.PlaySuperPunch("drop");


        SetupSliders();
        roundText.text = round.ToString();
        bruceLee.PlayAnimation("idle", true);
    }
    public void EnterResult()
    {
        bruceLee.PlayAnimation("none", true);
        bruceLee.gameObject.SetActive(false);
        // Keeps the final score and hit count under "curScore" and "curHit".
        FileManager.Save("curScore", totalScore);
        FileManager.Save("curHit", hitCount);
    }

    public void GoToMain()
    {
        bruceLee.PlayAnimation("none", true);
        bruceLee.gameObject.SetActive(false);

        uiCombo.PlayEffect(0);
        comboCount = 0;
        revive.Show(false, -1);
    }
    public GameObject HowToPlay
    {
        get { return howToPlay; }
    }
    public void ShowHowToPlay(bool show)
    {
        // Showing sets Time.timeScale to 0 and shows only the howToPlayStage child named after the
        // stage number.
        if (show)
        {
            howToPlayStage.SetActive(true);
            howToPlay.SetActive(true);
            StaticFuc.SetActiveOnlyOneChild(howToPlayStage, gameCtrl.GetStage().ToString(), true);
            attackButton.SetActive(false);
            Time.timeScale = 0f;
        }
        else
        {
            if (gameCtrl.playSound)//** click sound **
            {
                AudioManager.Main.PlayNewSound("Button_2");
            }

            howToPlayStage.SetActive(false);
            howToPlay.SetActive(false);
            attackButton.SetActive(true);

            // With help set, time resumes and stages below 2 replay the intro. Otherwise the
            // pauseToStart object is shown and time stays at 0.
            if (gameCtrl.GetHelp())
            {
                if (gameCtrl.GetStage() < 2)
                {
                    ReadyGo();
                }
                Time.timeScale = 1f;
            }
            else
            {
                pauseToStart.SetActive(true);
            }

            gameCtrl.CompleteHelp();
        }
    }

    /// <summary>
    /// Second half of the ad path in Retry: it spends the coins that the ad callback saved.
    /// </summary>
    public void RecieveAdsReward()
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }
        adsRewardPopup.SetActive(false);
        revive.ReStartWait(); // 딜레이 실행 ( 재도전 / 그만두기 )
        string strCurCoin = FileManager.LoadString("pkCoin");
        int curcoin = int.Parse(strCurCoin);
        curcoin = curcoin - RETRY_COIN_COUNT;
        SetRetryGame(curcoin);
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void NeedDiaPopupYesButton()
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }
    }

    public void ShowPausePopup(bool show)
    {
        if (gameCtrl.playSound)//** click sound **
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }
        // Activates the popup for either value of show.
        pausePopup.SetActive(true);
    }
    
    /// <summary>
    /// Last HitCount - Show
    /// </summary>
    public void ShowLastHitCount()
    {
        // Hides the combo and hit counters while the last-hit display plays; HideLastHitCount
        // reverses this.
        uiCombo.gameObject.SetActive(false);
        uiHitCount.gameObject.SetActive(false);
        uiLastHitCount.PlayEffect(hitCount);
    }
    /// <summary>
    /// Last HitCount - Hide
    /// </summary>
    public void HideLastHitCount()
    {
        uiLastHitCount.gameObject.SetActive(false);
        uiCombo.gameObject.SetActive(true);
        uiHitCount.gameObject.SetActive(true);
    }

    /// <summary>
    /// Coin - 재도전
    /// </summary>
    /// <param name="totalcoin"></param>
    void SetRetryGame(int totalcoin)
    {
        // Restores the stage-start snapshot, zeroes combo and fever, saves the given coin balance,
        // counts the retry toward its cap and closes the panel.
        pauseButton.SetActive(true);

        clearSlider.value = 0f;

        uiCombo.PlayEffect(0);
        comboCount = 0;

        FileManager.Save("pkCoin", totalcoin.ToString());
        totalScore = trainerTotalScore;
        hitCount = trainerHitCount;
        feverPoint = 0;

        NPCData npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());
        ClearFeverPoint(npcData.needFeverPoint);

        totalScoreText.text = totalScore.ToString();
        uiHitCount.SetCount(hitCount);
        retryCount++;
        ResetRewardStage();

        UnityAnalyticsManager.m_instance.CustomEvent("Use_Coin");

        bruceLee.Retry();
        npcCtrl.Retry();
        revive.Show(false, RETRY_COIN_COUNT);

        HideLastHitCount();
    }
}

/*
 * Coordinates a round-based game scene. Awake restores saved currency, seed, help flags and the
 * sound, music and vibration settings through FileManager, prepares the title and in-game music
 * tracks, and Start then opens the lobby. Every screen change (lobby, ready, in-game, result)
 * passes through this controller, which toggles the UI components and asks the background to fade
 * to a named layer. Progress lives in round and trainer: trainer runs from 1 to 7 and then wraps
 * into the next round, and both values feed the in-game UI, the NPC controller and the music
 * pitch. Fever mode, including a potion fever that runs before a normal game, is sequenced through
 * glare effects that call back into this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Timers;
using Spine;
using Spine.Unity;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Awake fills these from the saved on/off strings; GameResult reads playSound before it plays
    /// a cheer.
    /// </summary>
    public bool playSound {get; set;}
    public bool playMusic {get; set;}
    public bool playVibrate {get; set;}

    /// <summary>
    /// When this is set in the Inspector, Awake wipes all PlayerPrefs before anything is loaded.
    /// </summary>
    [SerializeField]
    private bool clearSaveData;

    /// <summary>
    /// Starts at 1, and NextStage raises it each time trainer passes 7; it also selects the in-game
    /// music pitch.
    /// </summary>
    [SerializeField]
    private int round = 1;
    [SerializeField]
    private float fadeInOutTime = 1.0f;   

    /// <summary>
    /// Loaded from the saved seed at startup to seed Unity's Random; SaveSeed adds 9 to it and
    /// writes it back.
    /// </summary>
    private int seed;
    
    [SerializeField]
    private BruceLee bruceLee;
    [SerializeField]
    private NPCController npcCtrl;
    [SerializeField]
    private FeverNPCController feverNpcCtrl;
    [SerializeField]
    private Background background;
    [SerializeField]
    public GameObject failScreen;
    /// <summary>
    /// Maps help_1 to help_7 to a flag; a value above 0 means that stage's how-to-play has not been
    /// completed yet.
    /// </summary>
    Dictionary<string, int> helpData;
    [SerializeField]
    private Login login;
    [SerializeField]
    private Lobby lobby;
    [SerializeField]
    private Ready ready;
    
    [SerializeField]
    private InGame ingame;
    [SerializeField]
    private FeverGame feverGame;

    [SerializeField]
    private GameResult result;
    
    [SerializeField]
    private Shop shop;
    
    [SerializeField]
    private int preTrainer;
    /// <summary>
    /// Stage within the round, kept in 1 to 7 during play (ResetStage sets it to 0); its number is
    /// also used as the background layer name.
    /// </summary>
    [SerializeField]
    private int trainer;

    [SerializeField]
    private GameObject flashGo;

    [SerializeField]
    private GameObject helpPanel;
    [SerializeField]
    private GameObject helpGo;

    /// <summary>
    /// Stored when fever starts and handed to the NPC controller when fever ends, then cleared.
    /// </summary>
    [SerializeField]
    private bool roundFinshed = false;
    [SerializeField]
    private FeverGlare startFeverGlare;
    [SerializeField]
    private FeverGlare endFeverGlare;

    [SerializeField]
    private UINetworkErrorPopup networkErrorPopup;
    [SerializeField]
    private UIFBRewardPopup rewardPopup;

    [SerializeField]
    private GameObject loadingGo;

    public Sound inGameBgm;    
    public Sound titleBgm;

    void Awake()
    {
        // 데이터 지우기
        if (clearSaveData)
        {
            PlayerPrefs.DeleteAll();
        }
        // DOTween Init
        DOTween.Init();
        
        DBManager.Instance();

        // 다이아
        var dia = FileManager.LoadString("pkDia");
        // An empty stored string means no value has been saved yet, so the balance starts at 0.
        if (dia.Length < 1)
        {
            FileManager.Save("pkDia", "0");
        }

        // 코인
        var coin = FileManager.LoadString("pkCoin");
        if (coin.Length < 1)
        {
            FileManager.Save("pkCoin", "0");
        }

        // 시드
        seed = FileManager.LoadInt("seed");
        // For an int this test passes only for 0, and in that case the diamond balance is
        // overwritten with 15.
        if (seed >= 0 && seed < 1)
        {
            FileManager.Save("pkDia", "15");
        }
        // Seeding with the saved value, which SaveSeed keeps advancing, gives a different random
        // sequence on later launches.
        Random.seed = seed;

        // 도움말 플레이 여부
        helpData = FileManager.LoadClass<Dictionary<string,int>>("helpData");
        // Without saved data, all seven help entries start nonzero so that every stage shows its
        // help once, and the default is saved at once.
        if (helpData == null)
        {
            helpData = new Dictionary<string, int>();
            helpData.Add("help_1", 1);
            helpData.Add("help_2", 2);
            helpData.Add("help_3", 3);
            helpData.Add("help_4", 4);
            helpData.Add("help_5", 5);
            helpData.Add("help_6", 6);
            helpData.Add("help_7", 7);
            FileManager.SaveClass<Dictionary<string,int>>("helpData", helpData);
        }

        // 시드 타이머 9초 마다 9씩 증가
        TimersManager.SetTimer(this, 9.0f, SaveSeed);

        // SoundFx
        playSound = true;
        // music
        playMusic = true;
        // vibrate
        playVibrate = true;

        // Each setting follows the same rule: a missing value is saved as "on", "off" turns the
        // flag off, and any other stored text leaves the flag on.
        var str = FileManager.LoadString("playSound");
        if (str.Length < 1)
        {
            // 판매시는 default on   
            FileManager.Save("playSound", "on");
            str = "on";
        }
        else if ("off" == str)
        {
            playSound = false;
        }

        str = FileManager.LoadString("playMusic");
        if (str.Length < 1)
        {
            // 판매시는 default on
            FileManager.Save("playMusic", "on");
            str = "on";
        }
        else if ("off" == str)
        {
            playMusic = false;
        }

        str = FileManager.LoadString("playVibrate");
        if (str.Length < 1)
        {
            // 판매시는 default on
            FileManager.Save("playVibrate", "on");
            str = "on";
        }
        else if ("off" == str)
        {
            playVibrate = false;
        }

        // help
        var helpSkeletonAni = helpGo.GetComponent<SkeletonAnimation>();
        // The skeleton is initialized before its state is used, so that the Complete handler can
        // be attached.
        helpSkeletonAni.Initialize(true);
        helpSkeletonAni.state.Complete += OnComplete;

        // A track the AudioManager does not know is replaced by a newly created one before being
        // reset and set to full volume; only the title track starts playing here, and only when
        // music is on.
        Sound bgmsrc = AudioManager.Main.GetSound(titleBgm);
        if (bgmsrc == null)
        {
            titleBgm = AudioManager.Main.NewSound("title_bgm", true);
        }
        titleBgm.Reset();
        titleBgm.source.volume = 1.0f;     
        if (playMusic)
        {
            titleBgm.playing = true;
        }
        else
        {
            titleBgm.playing = false;
        }

        bgmsrc = AudioManager.Main.GetSound(inGameBgm);
        if (bgmsrc == null)
        {
            inGameBgm = AudioManager.Main.NewSound("ingame_bgm", true);
        }
        inGameBgm.Reset();
        inGameBgm.source.volume = 1.0f;   

        // 시작시 ingameUI 숨김
        ingame.Show(false);   
    }

    // Use this for initialization
	void Start () 
    {
        EnterLobby();
    }

    /// <summary>
    /// Sets playing only when it differs from the requested state, then optionally resets the
    /// track; TitleBgm below works the same way.
    /// </summary>
    public void InGameBgm(bool on, bool reset)
    {
        if (on)
        {
            if (inGameBgm.playing == false)
            {
                inGameBgm.playing = on;
            }
        }
        else
        {
            if (inGameBgm.playing == true)
            {
                inGameBgm.playing = false;
            }
        }

        if (reset)
        {
            inGameBgm.Reset();
        }
    }

    public void TitleBgm(bool on, bool reset = false)
    {
        if (on)
        {
            if (titleBgm.playing == false)
            {
                titleBgm.playing = on;
            }
        }
        else
        {
            if (titleBgm.playing == true)
            {
                titleBgm.playing = false;
            }
        }

        if (reset)
        {
            titleBgm.Reset();
        }
    }

    /// <summary>
    /// Returns false outside stages 1 to 7, so the lookup only builds keys help_1 to help_7; stage
    /// 3 with help_3 still at 3 returns true.
    /// </summary>
    public bool GetHelp()
    {
        if (trainer > 7)
        {
            return false;
        }
        if (trainer < 1)
        {
            return false;
        }
        int help = helpData["help_" + trainer];
        if (help > 0)
        {
            return true;
        }
        return false;
        
    }
    /// <summary>
    /// Marks the current stage's help as seen by zeroing its entry and saving the whole dictionary,
    /// so GetHelp returns false for that stage afterwards.
    /// </summary>
    public void CompleteHelp()
    {
        if (trainer > 7)
        {
            return;
        }
        if (trainer < 1)
        {
            return;
        }
        helpData["help_" + trainer] = 0;
        FileManager.SaveClass<Dictionary<string,int>>("helpData", helpData);
    }

    public InGame GetInGame()
    {
        return ingame;
    }

    void OnStart(TrackEntry te)
    {
    }
    
    void OnComplete(TrackEntry te)
    {
        string name = te.animation.name;

        if ("O_1" == name || "O_1_double" == name)
        {

        }
        else if ("X_1" == name)
        {

        }        
    }
    
    void OnEvent(TrackEntry entry, Spine.Event e)
    {
    }
    
        // 상점 이후 호출
    public void UpdateGoods()
    {
        ready.UpdateGoods();
    }

    /// <summary>
    /// Each call advances the seed by 9 and saves it, so the next Awake seeds Random from a new
    /// value.
    /// </summary>
    void SaveSeed()
    {
        seed += 9;
        FileManager.Save("seed", seed);
    }

    public float GetFadeInOutTime()
    {
        return fadeInOutTime;
    }
    public int GetRound()
    {
        return round;
    }
    public int GetStage()
    {
        return trainer;
    }
    /// <summary>
    /// Unlike ResetInGameData, this leaves round untouched and sets trainer to 0 rather than 1.
    /// </summary>
    public void ResetStage()
    {
        preTrainer = 0;
        trainer = 0;
        flashGo.SetActive(false);
    }
    public void ShowFlash(bool show)
    {
    }

    // 다음 스테이지로 변경
    public void NextStage()
    {
        // 라운드, 스테이지 계산
        ingame.CalcRewardStage(round, trainer);
        // The reward above is calculated with the stage being left; the counters advance only
        // afterwards.
        preTrainer = trainer;
        trainer++;
        // Passing stage 7 starts the next round at stage 1: round 1, trainer 7 becomes round 2,
        // trainer 1, and with music on the pitch rises to 1.05 (1.10 for round 3, 1.15 beyond
        // that).
        if (trainer > 7)
        {
            round++;

            // RoundTwoNotPlayed
            var roundPlay = FileManager.LoadString("roundOnePlayed");
            // Records that round one has been cleared at least once; the save is skipped when the
            // flag is already stored.
            if ("played" != roundPlay)
            {
                FileManager.Save("roundOnePlayed", "played");
            }

            trainer = 1;
            if (playMusic)
            {
                if (round == 2)
                {
                    inGameBgm.source.pitch = 1.05f;
                }
                else if (round == 3)
                {
                    inGameBgm.source.pitch = 1.10f;
                }
                else if (round > 3)
                {
                    inGameBgm.source.pitch = 1.15f;
                }
            }
        }

        // 애널리틱스
        UnityAnalyticsManager.m_instance.CustomEvent("Round_" + round + "_" + trainer);

        // The new round and stage go to the in-game UI and the NPC controller, and the background
        // fades to the layer named after the stage number.
        ingame.NextStage(round, trainer);
        npcCtrl.NextStageEnterNpc(round, trainer);
        background.ChangeFade(trainer.ToString());
    }
    // UI별 show
    public void Show(string ui, bool show)
    {
        // Dispatches by screen name; "shop" ignores the show flag and only refreshes the diamonds,
        // and any unknown name is logged as an error.
        switch(ui)
        {
            case "login":
                login.Show(show);
                break;
            case "lobby":
                lobby.Show(show);
                break;
            case "ready":
                ready.Show(show);
                break;
            case "ingame":
                ingame.Show(show);
                break;
            case "shop":
                shop.ShowDia();
                break;
            case "result":
                result.Show(show);
                break;
                default:
                Debug.LogError("GameController Show UI " + ui + " Error ~~");
                break;
        }

    }

    //////////////////
    // 로비
    ///////////////

    // 로비 들어와서 호출
    public void EnterLobby()
    {
        if (playSound)
        {
            AudioManager.Main.PlayNewSound("Button_2");
        }
        lobby.Show(true);        
        login.Show(false);        
    }
    // 준비화면으로
    public void LobbyToReady()
    {
        if (playSound)
        {
            // click1
            AudioManager.Main.PlayNewSound("Button_2");
        }

        lobby.Show(false);        
        ready.Show(true);
        // Layer "0" is the background the menu screens use; StartGame fades to layer "1" for the
        // first stage.
        background.ChangeFade("0");
    }

    /////////////////
    // 준비화면
    //////////////

    // 로비로
    public void ReadyToLobby()
    {
        if (playSound)
        {
            // click1
            AudioManager.Main.PlayNewSound("Button_2");
        }
        ready.Show(false);
        lobby.Show(true);
        background.ChangeFade("0");

    }
    // 게임시작
    public void StartGame()
    {
        if (playMusic)
        {
            // The in-game track restarts at normal pitch and the title track stops; with music
            // off, neither track is touched.
            InGameBgm(true, true);
            inGameBgm.source.pitch = 1.0f;
            TitleBgm(false, false);
        }
        

        // The current score and hit count are zeroed here because GameResult reads them back when
        // the result screen opens.
        FileManager.Save("curScore", 0);
        FileManager.Save("curHit", 0);

        ready.Show(false);
        // 포션 효과
        int potion = bruceLee.GetPotionItem();
        // With a potion, the potion fever runs first and the normal setup is skipped;
        // OnEndFeverGlareComplete later clears the potion and calls StartGame again, which then
        // takes the normal path.
        if (0 < potion)
        {
            PotionStartFever(false);
            return;
        }

        ResetInGameData();
        ingame.Show(true);
        background.ChangeFade("1");

        
        // Invoke finds the method by its name after the fade time, so renaming
        // CompleteToStartGameFade would quietly stop the help check.
        Invoke("CompleteToStartGameFade", fadeInOutTime);


    }

    /// <summary>
    /// Opens how-to-play only while the current stage's help has not been completed.
    /// </summary>
    public void CompleteToStartGameFade()
    {
        if (GetHelp())
        {
            ingame.ShowHowToPlay(true);
        }        

    }

    //////////////////
    // 피버
    //////////////////

    // gauge가 0이 되어 시작
    public void StartFever(bool roundFinished = false)
    {
        // The fever music changes one second after the start: ChangeFeverBgmSpeed resets the track
        // and sets pitch 1.2 when music is on.
        Invoke("ChangeFeverBgmSpeed", 1.0f);

        roundFinshed = roundFinished;
        ingame.StartFever();
        npcCtrl.StartFever();
    }

    // 포션으로 피버 시작
    public void PotionStartFever(bool roundFinished)
    {
        Invoke("ChangeFeverBgmSpeed", 1.0f);

        roundFinshed = roundFinished;
        startFeverGlare.gameObject.SetActive(true);
        startFeverGlare.StartPotionGlare();
    }

    /// <summary>
    /// Runs when the start glare finishes; only then does the potion fever begin in the in-game UI
    /// and the NPC controller.
    /// </summary>
    public void OnStartPotionFeverGlareComplete()
    {
        startFeverGlare.gameObject.SetActive(false);
        ingame.PotionStartFever();
        npcCtrl.StartFever();
    }

    void ChangeFeverBgmSpeed()
    {
        if (playMusic)
        {
            inGameBgm.Reset();
            inGameBgm.source.pitch = 1.2f;
        }

    }

    /// <summary>
    /// Restores the round's pitch after fever: 1.0, 1.05, 1.10, then 1.15 from round 4 on; a round
    /// below 1 keeps the fever pitch.
    /// </summary>
    void ChangeInGameBgmSpeed()
    {
        if (playMusic)
        {
            inGameBgm.Reset();
            if (round == 1)
            {
                inGameBgm.source.pitch = 1.0f;
            }
            else if (round == 2)
            {
                inGameBgm.source.pitch = 1.05f;
            }
            else if (round == 3)
            {
                inGameBgm.source.pitch = 1.10f;
            }
            else if (round > 3)
            {
                inGameBgm.source.pitch = 1.15f;
            }
        }
    }

    /// <summary>
    /// Overrides the pitch directly, and only while music is on.
    /// </summary>
    public void SetInGameBgmSpeed(float speed)
    {
        if (playMusic)
        {
            // 팡 이후의 스피드 변경
            inGameBgm.source.pitch = speed;
        }
    }

    // 피버 종료
    public void EndFever()
    {
        // The end glare plays first; the rest of the teardown waits for OnEndFeverGlareComplete.
        endFeverGlare.gameObject.SetActive(true);
        endFeverGlare.StartFeverEndGlare();

        // 인게임 스피드 수정
        ChangeInGameBgmSpeed();
        
    }
    // fever 연출 종료 후 실행
    public void OnEndFeverGlareComplete()
    {
        endFeverGlare.gameObject.SetActive(false);
        // feverGame always ends here; only the potion path skips the in-game, fever NPC and NPC
        // teardown, because StartGame builds a fresh game instead.
        feverGame.EndFever();
        // 포션 효과 확인
        int potion = bruceLee.GetPotionItem();
        if (0 < potion)
        {
            bruceLee.SetPotionItem(0);
            StartGame();
            return;
        }

        ingame.EndFever();
        feverNpcCtrl.EndFever();
        // The round-finished flag stored when fever began is used once here and then cleared.
        npcCtrl.EndFever(roundFinshed);
        roundFinshed = false;
        background.ChangeFade(trainer.ToString());
    }
    
    // 혈투 결과
    public void ShowResult()
    {
        if (playMusic)
        {
            InGameBgm(false,false);
            TitleBgm(true,true);
        }
        
        // The result screen uses the title music; the NPCs and in-game UI are told first, then the
        // screens are swapped.
        npcCtrl.EnterResult();
        ingame.EnterResult();
        Show("ingame", false);
        Show("result", true);
        background.ChangeFade("0");
    }
    // 혈투 결과 -> 준비화면
    public void GotoReady()
    {
        if (playSound)
        {
            // click1
            AudioManager.Main.PlayNewSound("Button_2");
        }

        result.Show(false);
        ingame.Show(false);
        ready.Show(true);
        // Returns to round 1, stage 1, so the next StartGame begins from the start.
        ResetInGameData();
        background.ChangeFade("0");
    }

    // 게임 결과화면/인게임/준비화면 -> 로비
    public void InGameToLobby()
    {
        if (playMusic)
        {
            InGameBgm(false,false);
            TitleBgm(true,true);
        }
        
        ready.Show(false);
        result.Show(false);
        ingame.Show(false);
        lobby.Show(true);
        ResetInGameData();
        background.ChangeFade("0");
    }

    public void ResetInGameData()
    {
        // Besides the counters, this resets the NPC controller and the in-game UI; ResetStage
        // differs by using stage 0.
        round = 1;
        preTrainer = 0;
        trainer = 1;   
        npcCtrl.EnterReady();
        ingame.ResetGame();
    }

    // 주사기에 의한 팅김 설정
    public void ShowFailScreen(bool show)
    {
        failScreen.SetActive(show);
    }

    public void ShakeCamera()
    {
        background.ShakeCamera();
    }

    public void ShakeUpDown()
    {
        background.ShakeUpDown();
    }
    
    public void ShowHelp(bool show)
    {
        if (playSound)
        {
            if (show)
            {
                // click2
                AudioManager.Main.PlayNewSound("Button_2");
            }
            else
            {
                // click
                AudioManager.Main.PlayNewSound("Button_1");
            }
        }

        // Opening always restarts the help sequence at its first animation and hides the lobby;
        // closing brings the lobby back.
        if (show)
        {
            helpIndex = 0;
            helpPanel.SetActive(true);
            lobby.Show(false);

            helpGo.SetActive(true);
            var skeletonAni = helpGo.GetComponent<SkeletonAnimation>();
            skeletonAni.state.SetAnimation(0, "O_1", false);
        }
        else
        {
            helpPanel.SetActive(false);
            lobby.Show(true);

            helpGo.SetActive(false);
        }
    }

    /// <summary>
    /// Position in the three-step help animation sequence.
    /// </summary>
    int helpIndex;
    public void NextHelp()
    {
        if (playSound)
        {
            // click2
            AudioManager.Main.PlayNewSound("Button_2");
        }

        // Cycles 0, 1, 2, 0 and so on: O_1, then X_1, then O_1_double, then O_1 again.
        helpIndex++;
        if (helpIndex > 2)
        {
            helpIndex = 0;
        }

        var skeletonAni = helpGo.GetComponent<SkeletonAnimation>();
        if (helpIndex == 0)
        {
            skeletonAni.state.SetAnimation(0, "O_1", false);
        }
        else if(helpIndex == 1)
        {
            skeletonAni.state.SetAnimation(0, "X_1", false);
        }
        else if (helpIndex == 2)
        {
            skeletonAni.state.SetAnimation(0, "O_1_double", false);
        }
    }

    void NextHelpAction()
    {
        NextHelp();
    }

    /// <summary>
    /// When online, the interstitial ad is shown and both of its callbacks start the game through a
    /// zero-delay Invoke; offline, the game starts directly. The Invoke string must keep matching
    /// StartGame's name.
    /// </summary>
    public void StartGameForAdMob()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            AdMobManager.m_instance.ShowInterstitialAd(
               () =>
               {
                   Invoke("StartGame", 0);
               },
               () =>
               {
                   Invoke("StartGame", 0);
               }
            );
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Follows the same pattern as StartGameForAdMob, but ends in GotoReady.
    /// </summary>
    public void GotoReadyForAdMob()
    {
        if (GameNetworkManager.Instance.IsNetworking)
        {
            AdMobManager.m_instance.ShowInterstitialAd(
                () =>
                {
                    Invoke("GotoReady", 0);
                },
                () =>
                {
                    Invoke("GotoReady", 0);
                }
            );
        }
        else
        {
            GotoReady();
        }
    }


    /// <summary>
    /// Must be run with StartCoroutine: it shows the loading indicator for half a second, then the
    /// popup with the given retry and close actions.
    /// </summary>
    public IEnumerator ShowNetworkErrorPopup(bool show, GameObject parent, Action retry = null, Action close = null)
    {
        loadingGo.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        loadingGo.SetActive(false);

        networkErrorPopup.Show(show, parent, retry, close);
    }

    public void ShowFBConnectRewardPopup(bool show, Action start = null, Action confirm = null)
    {
        rewardPopup.Show(show, start, confirm);
    }
}

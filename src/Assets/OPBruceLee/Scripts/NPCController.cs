/*
 * Acts as the scene-level entry point for the current regular trainer. It keeps that trainer's
 * GameObject in trainerGo, which FirstEnterNpc and NextStageEnterNpc set through Rounds.Show, and
 * forwards game events to its NPC component. These events cover start, attack, retry, revive,
 * bonus time, fever and result. The controller also drives the crash, coin-sack and super-punch
 * effect skeletons and plays the coin sound. Most forwarding methods need trainerGo to be set
 * already; only the fever methods check it for null.
 */
using UnityEngine;
using Spine.Unity;
using Spine;



public class NPCController : MonoBehaviour {
    [SerializeField] private GameController gameCtrl;
	[SerializeField] public Rounds rounds;
    [SerializeField] public NPCBoards boards;
    [SerializeField] private Background background;
    [SerializeField] private SkeletonAnimation fxCrashSka;
    [SerializeField] private SkeletonAnimation coinSackSka;
    [SerializeField] private SkeletonAnimation superPunchSka;

    private GameObject trainerGo;

    /// <summary>
    /// Rounds and boards are initialized here, so NPC and Start can use them afterwards; Start then
    /// hides them all.
    /// </summary>
    private void Awake() {
        background = GameObject.FindGameObjectWithTag("Background").GetComponent<Background>();
        fxCrashSka.gameObject.SetActive(false);
        coinSackSka.Initialize(true);
        coinSackSka.state.Event += OnEvent;
        superPunchSka.Initialize(true);
        rounds.Init();
        boards.Init();
    }

    private void Start ()
    {
	    rounds.HideAll();
        boards.HideAll();
    }
	
	public void EnterReady() {
		rounds.HideAll();
		boards.HideAll();
	}

	public void BruceLeeEnterCompletete() {
        // Invoke calls the method by name, so renaming FirstEnterNpc breaks this delayed call. It
        // shows round 1, trainer 1 after 0.3 seconds.
        Invoke("FirstEnterNpc", 0.3f);
	}

	private void FirstEnterNpc() {
		trainerGo = rounds.Show(1, 1);
		trainerGo.GetComponent<NPC>().PlayAnimation ("enter", false);
	}

	public void NextStageEnterNpc(int round, int trainer) {
        // Rounds above 4 are clamped, and both branches hide the previous round. For example,
        // round 3 hides round 2, round 5 becomes 4 and hides 3, and round 1 hides nothing.
        if (round > 4) round = 4;
		if (round > 1 && round <= 2) {
			rounds.Hide (round - 1);
		} else if (round > 2 && round <= 4) {
			rounds.Hide (round - 1);
		}
		trainerGo = rounds.Show(round, trainer);
		trainerGo.GetComponent<NPC>().PlayAnimation ("enter", false);
	}

	public void StartGame() {
		trainerGo.GetComponent<NPC>().ReadyGo();
	}
	
    public bool IsBoardShown() {
		return trainerGo.GetComponent<NPC>().IsBoardShown();
	}

    public void AttackNPC()
    {
        trainerGo.GetComponent<NPC>().Attacked();
    }
	
	public bool IsFinishAttack() {
		return trainerGo.GetComponent<NPC>().IsFinishAttack();
	}

	public void EnterCompletete() {
	}
	
	public void EnterResult() {
		rounds.PlayAllAnimaion("none");
		boards.PlayAllAnimaion("none", false);
		trainerGo.GetComponent<NPC>().EnterResult();
	}
	
	public void GoToMain() {
		rounds.PlayAllAnimaion("none");
		boards.PlayAllAnimaion("none", false);
		trainerGo.GetComponent<NPC>().GoToMain();
	}

    /// <summary>
    /// Empty names are ignored, and the effect object is activated before its animation is set.
    /// </summary>
    public void PlayEffect(string aniName, bool loop = false) {
        if (aniName.Length < 1) {
            return;
        }
        fxCrashSka.gameObject.SetActive(true);
        fxCrashSka.state.SetAnimation(0, aniName, loop);
    }

    public void PlayCoinSack(string aniName, bool loop = false) {
        if (aniName.Length < 1) {
            return;
        }
        coinSackSka.gameObject.SetActive(true);
        coinSackSka.state.SetAnimation(0, aniName, loop);
    }

    public void PlaySuperPunch(string aniName, bool loop = false) {
        if (aniName.Length < 1) {
            return;
        }
        superPunchSka.gameObject.SetActive(true);
        superPunchSka.state.SetAnimation(0, aniName, loop);
    }

	public void BonusTime() {
		trainerGo.GetComponent<NPC>().BonusTime();
	}
    
	public void Retry() {
		trainerGo.GetComponent<NPC>().Retry();
	}

	public void Revive() {
		trainerGo.GetComponent<NPC>().Revive();
	}

    private void OnEvent(TrackEntry entry, Spine.Event e)
    {
        // Only the coin-sack skeleton is subscribed in Awake, so only its "coin" events reach this
        // handler.
        if ("coin" == e.Data.name && gameCtrl.playSound) {
            AudioManager.Main.PlayNewSound("coin", false, false, null);
        }
    }

	/// <summary>
	/// The null checks let fever calls arrive before any trainer has entered.
	/// </summary>
	public void StartFever() {
        if (null == trainerGo)
        {
            return;
        }
		trainerGo.GetComponent<NPC>().StartFever();
    }

	public void SetupFever() {
        if (null == trainerGo)
        {
            return;
        }
		trainerGo.GetComponent<NPC>().SetupFever();
    }

	public void EndFever(bool roundFinshed) {
        if (null == trainerGo)
        {
            return;
        }
        trainerGo.GetComponent<NPC>().EndFever(roundFinshed);
    }
    
    public void PauseToLobby()
    {
    }
}

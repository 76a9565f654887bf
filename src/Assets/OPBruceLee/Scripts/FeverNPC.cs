/*
 * Runs one fever-mode trainer by reacting to its Spine animation callbacks and scheduling steps
 * with TimersManager. Init must run first: it hooks the Start and Complete handlers and finds the
 * board named after this GameObject. When "enter" completes, the trainer plays "ready" and
 * schedules Action after readyTime. Action hands control to feverNpcCtrl for this side, and
 * ActionStart shows a hittable board and arms WaitAction for waitTime. Attacked either crashes the
 * trainer or records a miss, and WaitAction returns an unhit trainer to "ready". The dust flag,
 * set by EndFeverTime, stops the loop from scheduling further actions.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
using Timers;


public class FeverNPC : MonoBehaviour {
    private GameController gameCtrl;

    [SerializeField] private FeverNPCController feverNpcCtrl;
    [SerializeField] private NPCBoards          feverNpcBoards;
    [SerializeField] private BruceLeeFever      feverBruceLee;
    [SerializeField] private FeverGame          feverGame;
    /// <summary>
    /// Compared literally with "left"; any other value makes this trainer the right-side one in
    /// every branch.
    /// </summary>
    [SerializeField] private string		        type = "left";
    /// <summary>
    /// Seconds the board stays up after ActionStart before WaitAction fires.
    /// </summary>
    [SerializeField] private float		        waitTime = 0.5f;
    /// <summary>
    /// Seconds between returning to "ready" and the next Action.
    /// </summary>
    [SerializeField] private float		        readyTime = 0.2f;
    [SerializeField] private string		        boardActionSound = string.Empty;
    [SerializeField] private string		        cantCrashHitSound = string.Empty;

    private SkeletonAnimation ska;
    private GameObject boardGo;
    private float elapsedTime;
    /// <summary>
    /// dust blocks Action and stops "ready" completion from re-arming it. pairAttackStarted makes
    /// the next WaitAction do nothing once.
    /// </summary>
    private bool startElapse, attacked, dust, pairAttackStarted;

	private void Awake ()
    {
        gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	/// <summary>
	/// Must run before any other member is used, because ska, the animation handlers and boardGo
	/// are all set here.
	/// </summary>
	public void Init()
    {
        ska = GetComponent<SkeletonAnimation>();
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;
        //boards
        feverNpcBoards.Init();
        // The board is looked up by this object's name, so every trainer name needs a matching
        // board in NPCBoards.
        boardGo = feverNpcBoards.GetBoard(gameObject.name);
    }

    /// <summary>
    /// Stores the timings first, so Init and later timers use them instead of the serialized
    /// values.
    /// </summary>
    public void Init(float waitTime, float readyTime)
    {
        this.waitTime = waitTime;
        this.readyTime = readyTime;
        Init();
    }

    public void SetupFever()
    {
        boardGo = feverNpcBoards.GetBoard(gameObject.name);
    }

    /// <summary>
    /// Cancels a pending WaitAction and clears dust so the Action loop can run again.
    /// </summary>
    public void StartFever()
    {
        TimersManager.ClearTimer(WaitAction);
        dust = false;
    }

    private void OnStart(TrackEntry te)
    {
        string aniName = te.animation.name;
        // When a trainer starts dying, the controller is told which side died and moves on to that
        // side's next dash.
        if ("die" == aniName)
        {
            if ("left" == type) {
                feverNpcCtrl.SetDieStart(true);
                feverNpcCtrl.NextLeftDash();
			} else {
                feverNpcCtrl.SetDieStart(false);
				feverNpcCtrl.NextRightDash();
			}
        }
        else if ("ready" == aniName)
        {
            Board board = boardGo.GetComponent<Board>();
            board.PlayAnimation("none", false);
        }
    }

    private void OnComplete(TrackEntry te)
    {
        string aniName = te.animation.name;
        if ("ready" == aniName) {
            // After EndFeverTime has set dust, a finishing "ready" does not re-arm Action, which
            // ends this trainer's loop.
            if (!dust) {
                TimersManager.SetTimer(this, readyTime, Action);
            }
        }
        else if ("enter" == aniName)
        {
            // Only the left trainer starts fever time and enables attacks, so the pair does this
            // once rather than twice.
            if ("left" == type) {
                feverGame.StartFeverTime();
                feverBruceLee.SetAttackable(true);
			}
            
            PlayAnimation("ready", false);
            // The timer is cleared before it is set, so at most one Action is pending.
            TimersManager.ClearTimer(Action);
            TimersManager.SetTimer(this, readyTime, Action);
        }
        else if ("die" == aniName)
        {
            // A finished death resets the skeleton and hides the trainer until it is shown again.
            PlayAnimation("none", false);
            gameObject.SetActive(false);
        }
    }

    public void LeftDash()
    {
        feverNpcCtrl.NextLeftDash();
    }

    public void RightDash()
    {
        feverNpcCtrl.NextRightDash();
    }

    private void OnEvent(TrackEntry entry, Spine.Event e)
    {

    }

	/// <summary>
	/// Does nothing once dust is set or fever time has finished. Otherwise it passes the side to
	/// the controller as true for left.
	/// </summary>
	public void Action()
	{
        if (dust)
            return;
        bool finshFever = feverGame.FeverTimeFinshed();
        if (finshFever)
            return;
        
		if ("left" == type) {
			feverNpcCtrl.ActionStart(true);
		} else {
			feverNpcCtrl.ActionStart(false);
		}
    }

	/// <summary>
	/// Fires when the board was not hit within waitTime. If a pair attack was flagged, it only
	/// consumes the flag and leaves the trainer as it is. Otherwise it returns to "ready", hides
	/// the board and re-arms Action.
	/// </summary>
	private void WaitAction()
    {
        if (pairAttackStarted) {
            pairAttackStarted = false;
            return;
        }
        PlayAnimation("ready", false);
        Board board = boardGo.GetComponent<Board>();
        board.PlayAnimation("none", false);
        TimersManager.ClearTimer(Action);
        TimersManager.SetTimer(this, readyTime, Action);
    }
    
    /// <summary>
    /// Re-arms Action after readyTime without changing the current animation or board.
    /// </summary>
    public void PairWaitTimeOut()
    {
        TimersManager.ClearTimer(Action);
        TimersManager.SetTimer(this, readyTime, Action);
    }
    
	public void ActionStart() {
		PlayAnimation("action", false);
		// The board is fetched again by name, so the call does not depend on boardGo from an
		// earlier step.
		boardGo = feverNpcBoards.GetBoard(gameObject.name);
        boardGo.SetActive(true);
        
        string boardAni = "action_yes";
        int rand = UnityEngine.Random.Range(1, 101);
        
        Board board = boardGo.GetComponent<Board>();
		board.PlayAnimation(boardAni, false);
        // If no hit arrives within waitTime, WaitAction returns the trainer to "ready".
        TimersManager.SetTimer(this, waitTime, WaitAction);
        if (gameCtrl.playSound)
            AudioManager.Main.PlayNewSound(boardActionSound, false, false, null);
	}
	
	/// <summary>
	/// A hit counts only while the board still reports "action_yes". Once WaitAction has switched
	/// it to "none", the same hit is a miss. WaitAction is cancelled in both cases.
	/// </summary>
	public void Attacked()
    {
        pairAttackStarted = false;
        Board board = boardGo.GetComponent<Board>();
        string aniName = board.GetAnimationName();
        if ("action_yes" == aniName)
        {
            Crash(CRASH_TYPE.ONE);
        }
        else
        {
            feverBruceLee.AttackMiss();
            feverGame.Miss();
        }
        TimersManager.ClearTimer(WaitAction);
    }

    public void PairAttackStarted()
    {
        pairAttackStarted = true;
    }

    /// <summary>
    /// The parameter shares its name with the side field, so the score call reaches the field
    /// through this.type.
    /// </summary>
    private void Crash(CRASH_TYPE type)
    {
        TimersManager.ClearTimer(WaitAction);
        feverBruceLee.AttackSuccess(true);
		// Starting "die" triggers the next dash in OnStart, and its completion hides this trainer
		// in OnComplete.
		PlayAnimation("die", false);
        Board board = boardGo.GetComponent<Board>();
        board.PlayAnimation("crash_a_fever", false);
        if (gameCtrl.playVibrate) Vibration.Vibrate(20);
        feverGame.CalcScore(elapsedTime, this.type);
    }

	public void EndFever() {
        PlayAnimation("none", false);
        gameObject.SetActive(false);
    }

	/// <summary>
	/// A trainer that is not dying goes back to "ready" and loses its pending Action. Setting dust
	/// afterwards stops the "ready" completion from re-arming it.
	/// </summary>
	public void EndFeverTime() {
        if ("die" != ska.AnimationName)
        {
	        PlayAnimation("ready", false);
	        TimersManager.ClearTimer (Action);
        }
        dust = true;
	}

	/// <summary>
	/// Names shorter than one character are ignored. SetAnimation on track 0 replaces whatever is
	/// playing there, and "die" always plays at normal speed.
	/// </summary>
	public void PlayAnimation (string aniName, bool loop)
    {
		if (aniName.Length < 1) {
			return;
		}

        TrackEntry te = ska.state.SetAnimation(0, aniName, loop);
        if ("die" == aniName)
        {
            te.TimeScale = 1.0f;
        }
	}
}

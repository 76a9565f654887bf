/*
 * Runs a regular-stage trainer's turn loop from Spine animation callbacks and TimersManager
 * timers. When "enter" starts, it loads npcData for the current round and stage. When "enter"
 * completes, it plays "ready" and schedules Action after npcData.waitTime. Action draws a board
 * and a board animation from the stage rates and arms WaitAction. Attacked, reached through
 * NPCController, resolves a hit against whatever the board shows, while WaitAction handles the
 * case where no hit came. Cleared boards add up in clearCount until npcData.clearCount is reached,
 * then "die" leads to the next stage or to fever. The dust flag halts Action while dying, during
 * fever and after leaving.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine;
using Timers;



public class NPC : MonoBehaviour {
    private GameController gameCtrl;
    private NPCController npcCtrl;
    private NPCBoards npcBoards;
    private BruceLee bruceLee;
    private InGame ingame;
    private SkeletonAnimation ska;
    private GameObject boardGo;
	/// <summary>
	/// Boards cleared in the current stage. It is reset when "enter" starts and by Retry, and
	/// compared against npcData.clearCount.
	/// </summary>
	private int clearCount;
    private NPCData npcData;
	[SerializeField] private int				randomBoardStage = 15;
	/// <summary>
	/// Seconds allowed for the second hit after the first hit lands on a double board.
	/// </summary>
	[SerializeField] private float				board2WaitTime = 0.3f;
	/// <summary>
	/// Hits landed on the current double board. It is reset when a double board is drawn and after
	/// the second hit.
	/// </summary>
	[SerializeField] private int				attackedCount;
	[SerializeField] private string				boardActionSound = string.Empty;
    [SerializeField] private string				cantCrashHitSound = string.Empty;

    /// <summary>
    /// bonusTimeEnd is set when bonus-time items run out, and it sends the loop to the result
    /// screen instead of the next Action.
    /// </summary>
    private bool dust, bonusTimeEnd, attacked;

    /// <summary>
    /// FindGameObjectWithTag returns null when no object has that tag, so all four tags must be
    /// present in the scene.
    /// </summary>
    private void Awake() {
		gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		npcCtrl = GameObject.FindGameObjectWithTag("NPCS").GetComponent<NPCController>();
        npcBoards = GameObject.FindGameObjectWithTag("NPCBoards").GetComponent<NPCBoards>();
		bruceLee = GameObject.FindGameObjectWithTag("Player").GetComponent<BruceLee>();
		ingame = gameCtrl.GetInGame();
        ska = GetComponent<SkeletonAnimation> (); 
        ska.Initialize(true);
        ska.state.Start += OnStart;
        ska.state.Complete += OnComplete;
        ska.state.Event += OnEvent;
    }

	private void Start ()
    {
	    // The default board is looked up by this object's name after every Awake has run.
	    boardGo = npcBoards.GetBoard(gameObject.name);
	}

    private void SetStageInfo()
    {
        bonusTimeEnd = false;
        clearCount = 0;
        // Stage data is keyed by the current round and stage. When it is null, the method logs and
        // returns before dust is cleared.
        npcData = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), gameCtrl.GetStage());
        if (null == npcData) {
            Debug.LogError("NPC OnEnable GetRound " + gameCtrl.GetRound() + " GetStage  " + gameCtrl.GetStage() + " npcData null ~~~~~~ ");
            return;
        }
        dust = false;
    }

    private void OnStart(TrackEntry te)
    {
        string aniName = te.animation.name;
        if ("enter" == aniName)
        {
            SetStageInfo();
        }
        else if ("victory" == aniName)
        {
            Board board = boardGo.GetComponent<Board>();
            board.PlayAnimation("none", false);
        }
        else if ("die" == aniName)
        {
            // Setting dust at the start of "die" stops any pending Action from showing another
            // board.
            dust = true;
            gameCtrl.ShowFlash(true);
            if (gameCtrl.playSound) AudioManager.Main.PlayNewSound("scream", false, false, null);
        }
    }

    private void OnComplete (TrackEntry te)
    {
        string aniName = te.animation.name;
        if ("enter" == aniName) {
            PlayAnimation ("ready", false);
			TimersManager.SetTimer(this, npcData.waitTime, Action);
			npcBoards.HideAll();
            bruceLee.PlayAnimation("idle", true);
            ingame.ShowHitCount(true);
            if (gameCtrl.GetHelp()) ingame.ShowHowToPlay(true);
		} else if ("crash_power" == aniName || "crash_normal" == aniName) {
			bool finshFever = ingame.CheckFever();
			if (finshFever) {
				gameCtrl.StartFever();
				TimersManager.ClearTimer(Action);
			} else {
				TimersManager.SetTimer(this, 0.3f, CrashTime);
            }
        } else if ("die" == aniName) {
            gameCtrl.ShowFlash(false);
			bool finshFever = ingame.CheckFever();
			if (finshFever) {
				gameCtrl.StartFever(true);
				TimersManager.ClearTimer(Action);
			} else {
                ingame.ShowHitCount(false);
                gameCtrl.NextStage();
            }
        }
    }

	/// <summary>
	/// Starts the first turn: attacks are enabled and Action is scheduled after the stage's wait
	/// time.
	/// </summary>
	public void ReadyGo()
    {
		bruceLee.SetAttackable(true);
		TimersManager.SetTimer(this, npcData.waitTime, Action);
	}

	/// <summary>
	/// Runs 0.3 seconds after a crash. If bonus items ran out, the result screen opens after 0.5
	/// seconds; otherwise the next Action is scheduled.
	/// </summary>
	private void CrashTime()
    {
        PlayAnimation("ready", false);
        if (bonusTimeEnd)
        {
            ingame.ShowLastHitCount();
            TimersManager.SetTimer(this, 0.5f, GameResult);
        }
        else
        {
            TimersManager.SetTimer(this, npcData.waitTime, Action);
        }
	}

    private void OnEvent(TrackEntry entry, Spine.Event e)
    {
        string trainerName = string.Empty;
        if (null != npcData)
            trainerName = npcData.trainerName;
        if ("drop_down" == e.Data.name) {
            gameCtrl.ShakeUpDown();

            bool rewardCoin = ingame.GetRewardCoin();
            if (rewardCoin)
                npcCtrl.PlayCoinSack("explode", false);
            
            bool rewardSuperPunch = ingame.GetRewardSuperPunch();
            if (rewardSuperPunch) {
                npcCtrl.PlaySuperPunch("explode", false);

                int superPunch = bruceLee.GetSuperPunch();
				// Super punches are capped at 5. With 4 in stock, one is added and 5 is saved;
				// with 5 in stock, nothing changes.
				if (superPunch < 5) {
                    bruceLee.AddSuperPunch(1);
                    ingame.AddSuperPunch(1);
                    FileManager.Save("superPunch", superPunch + 1);
                }
            }

			ingame.ResetRewardStage();
            if (gameCtrl.playSound) AudioManager.Main.PlayNewSound("drop_down", false, false, null);
        }
    }

	private void GameResult()
    {
        gameCtrl.ShowResult();
    }
	
	/// <summary>
	/// True only for a single hittable board; a double board reports false.
	/// </summary>
	public bool IsBoardShown()
    {
        Board board = boardGo.GetComponent<Board>();
        string aniName = board.GetAnimationName();
        if ("action_yes" == aniName)
        {
            return true;
        }
        return false;
    }
	
	private void Action()
    {
		if (dust) {
			return;
		}

		// Returning here arms no timer, so the loop stays stopped until Retry, Revive or BonusTime
		// schedules Action again.
		if (bruceLee.IsFailState()) {
			return;
		}

		PlayAnimation("action", false);
		// Random.Range with int bounds excludes the upper bound, so rand is 1 to 100 and mixRate
		// acts as a percentage. For example, a mixRate of 30 means rolls 1 to 30 take a random
		// board.
		int rand = UnityEngine.Random.Range(1, 101);
		if (rand <= npcData.mixRate) {
			boardGo = npcBoards.GetRandomBoard();
		} else {
			boardGo = npcBoards.GetBoard(gameObject.name);
		}

		boardGo.SetActive(true);
		
		string boardAni = "none";
		int rand2 = UnityEngine.Random.Range(1, 101);
		// The rates are stacked. With crashBoardRate 60 and crash2BoardRate 25, rolls 1 to 60 give
		// a single board, 61 to 85 a double board, and 86 to 100 "action_no".
		if (rand2 <= npcData.crashBoardRate) {
			boardAni = "action_yes";
		} else if (rand2 <= npcData.crashBoardRate + npcData.crash2BoardRate) {
			boardAni = "action_yes_double";
			attackedCount = 0;
		} else {
			boardAni = "action_no";
		}

		// During bonus time every board is a plain single hit, whatever was rolled.
		if (bruceLee.IsBonusTime()) {
			boardAni = "action_yes";
		}

		Board board = boardGo.GetComponent<Board>();
		board.PlayAnimation(boardAni, false);
		TimersManager.SetTimer(this, npcData.waitTime, WaitAction);
		bruceLee.SetAttackable(true);
		if (gameCtrl.playSound) AudioManager.Main.PlayNewSound(boardActionSound, false, false, null);
	}

	/// <summary>
	/// Runs when waitTime passes without a hit. A board that cannot be struck counts as a success,
	/// and the loop continues.
	/// </summary>
	private void WaitAction()
    {
		Board board = boardGo.GetComponent<Board>();
		if (board.CantStrike()) {
			PlayAnimation("ready", false);
			bruceLee.AttackSuccess(true);
			board.PlayAnimation("none", false);
            TimersManager.SetTimer(this, npcData.waitTime, Action);
            return;
		}
		
		// Outside bonus time a missed window is a failure, and Victory follows after 0.5 seconds.
		// In bonus time it uses up one bonus item instead.
		if (!bruceLee.IsBonusTime()) {
			bruceLee.Fail();
			TimersManager.ClearTimer(Action);
			TimersManager.SetTimer(this, 0.5f, Victory);
			ingame.ShowLastHitCount();
            ingame.HidePauseButton();
        } else {
			int left = bruceLee.DecBonusTimeItem();
			if (left < 1) {
				bonusTimeEnd = true;
			}
			PlayAnimation ("ready", false);
			bruceLee.AttackSuccess(true);
			board.PlayAnimation("none", false);
			if (bonusTimeEnd) {
                ingame.ShowLastHitCount();
                TimersManager.SetTimer(this, 0.5f, GameResult);
            } else {
                TimersManager.SetTimer(this, npcData.waitTime, Action);
            }
        }
    }

	/// <summary>
	/// Predicts whether the next hit ends the stage. With npcData.clearCount 10 and 9 boards
	/// cleared, a single board returns true, and a double board returns true only after its first
	/// hit. It always returns false during bonus time.
	/// </summary>
	public bool IsFinishAttack()
    {
		if (bruceLee.IsBonusTime()) {
			return false;
		}
		
		if (clearCount >= npcData.clearCount - 1) {
			Board board = boardGo.GetComponent<Board>();
			string aniName = board.GetAnimationName();
			if ("action_yes_double" == aniName) {
				if (attackedCount > 0) {
					return true;
				}
            } else if ("action_yes" == aniName) {
                return true;
            }
		}
		return false;
    }

	/// <summary>
	/// Chooses the outcome from the board's current animation. Any other animation, such as "none"
	/// after a timeout, is a miss that leads to Victory.
	/// </summary>
	public void Attacked()
    {
        if (gameCtrl.playSound) AudioManager.Main.PlayNewSound("punch_wind_l", false, false, null);
		Board board = boardGo.GetComponent<Board>();
		string aniName = board.GetAnimationName();
		if ("action_yes" == aniName) {
			Crash(CRASH_TYPE.ONE);
		} else if ("action_yes_double" == aniName) {
			bruceLee.AttackSuccess(true);
			attackedCount++;
			CrashDouble(CRASH_TYPE.DOUBLE);
            // Returning here skips the WaitAction clear below, because CrashDouble re-arms or
            // clears that timer itself.
            return;
		} else if ("action_no" == aniName) {
			int superPunch = bruceLee.GetSuperPunch();
			// A stocked super punch breaks an "action_no" board as a power crash. Without one, the
			// hit fails and Victory runs after 1 second.
			if (superPunch > 0) {
				bruceLee.AddSuperPunch(-1);
                ingame.AddSuperPunch(-1);
				FileManager.Save("superPunch", superPunch - 1);
				Crash(CRASH_TYPE.POWER);
			} else {
				bruceLee.AttackFailMore();
				if (gameCtrl.playVibrate) Vibration.Vibrate(200);
				if (gameCtrl.playSound) AudioManager.Main.PlayNewSound(cantCrashHitSound, false, false, null);
                gameCtrl.ShakeUpDown();
				TimersManager.ClearTimer(Action);
				TimersManager.SetTimer(this, 1f, Victory);
				ingame.ShowLastHitCount();
                ingame.HidePauseButton();
            }
		} else {
			bruceLee.AttackMiss();
			ingame.Miss();
            ingame.HidePauseButton();
            if (gameCtrl.playSound) AudioManager.Main.PlayNewSound("timing_miss", false, false, null);
			TimersManager.ClearTimer(Action);
			TimersManager.SetTimer(this, 0.5f, Victory);
			ingame.ShowLastHitCount();
		}
		TimersManager.ClearTimer(WaitAction);
    }

	private void Crash(CRASH_TYPE type)
    {
		bruceLee.AttackSuccess(true);

		// Range(0, 2) returns 0 or 1, so each crash animation is picked half the time.
		if (UnityEngine.Random.Range(0, 2) > 0) {
			PlayAnimation ("crash_power", false);
		} else {
			PlayAnimation ("crash_normal",false);
		}
		Board board = boardGo.GetComponent<Board>();
		if (type == CRASH_TYPE.ONE) {
			board.PlayAnimation("crash_a", false);
		} else if (type == CRASH_TYPE.POWER) {
			board.PlayAnimation("crash_b",false);
		}
		if (gameCtrl.playVibrate) Vibration.Vibrate(20);

		
		// The running WaitAction timer gives the reaction time used for scoring, so it is read
		// before the timer is cleared.
		float elapsedTime = TimersManager.ElapsedTime(WaitAction);
		if (type == CRASH_TYPE.POWER) {
			ingame.CalcCrashPower();
		} else {
			ingame.CalcScore(elapsedTime);
		}


		// Outside bonus time, power crashes score but do not advance clearCount. During bonus
		// time, every crash uses up one bonus item.
		if (!bruceLee.IsBonusTime()) {
            if (type != CRASH_TYPE.POWER)
            {
                clearCount++;
                ingame.SetNpcCountSlider(clearCount);
            }
			TimersManager.ClearTimer(WaitAction);
			if (clearCount >= npcData.clearCount) {
				bruceLee.SetAttackable(false);
				PlayAnimation ("die", false);
			}
		} else {
			int left = bruceLee.DecBonusTimeItem();
			if (left < 1)
				bonusTimeEnd = true;
		}
	}

	/// <summary>
	/// The first hit, with attackedCount at 1, records its time and re-arms WaitAction for
	/// board2WaitTime. The second hit clears the board, counts one clear and scores with the double
	/// flag.
	/// </summary>
	private void CrashDouble(CRASH_TYPE type)
    {
		bruceLee.AttackSuccess(true);

		if (gameCtrl.playVibrate) Vibration.Vibrate(10);
		Board board = boardGo.GetComponent<Board>();

		if (attackedCount > 1) {
			PlayAnimation ("crash_normal",false);
			board.PlayAnimation("crash_a_double", false);
			clearCount++;
            ingame.SetNpcCountSlider(clearCount);
            float elapsedTime = TimersManager.ElapsedTime(WaitAction);
			ingame.CalcScore(elapsedTime, true);
			attackedCount = 0;
			TimersManager.ClearTimer(WaitAction);
			if (clearCount >= npcData.clearCount) {
				bruceLee.SetAttackable(false);
				PlayAnimation ("die", false);
			} else {
				//나머지 3대는 성공으로
				bruceLee.Defend3Attack(); 
			}
        } else {
			float elapsedTime = TimersManager.ElapsedTime(WaitAction);
			ingame.SetFirstAttackDoubleBoard(elapsedTime);
			TimersManager.ClearTimer(WaitAction);
			TimersManager.SetTimer(this, board2WaitTime, WaitAction);

            string crashSound = board.GetCrashSound();
            if (gameCtrl.playSound) AudioManager.Main.PlayNewSound(crashSound, false, false, null);
        }
    }

	private void Victory()
    {
		bruceLee.SetAttackable(false);
        
        // On stage 3 the victory animation plays once; on other stages it loops.
        if (3 == gameCtrl.GetStage())
            PlayAnimation("victory", false);
        else
            PlayAnimation("victory", true);
		
		ingame.ShowRevive(true);
	}
	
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
	
	/// <summary>
	/// Retry restarts the stage count at zero, while Revive keeps the boards already cleared.
	/// </summary>
	public void Retry()
	{
		clearCount = 0;
        PlayAnimation("ready", false);
        TimersManager.SetTimer(this, npcData.waitTime, Action);
	}

	public void Revive() {
        PlayAnimation ("ready", false);
		TimersManager.SetTimer(this, npcData.waitTime, Action);
	}

	public void BonusTime() {
        PlayAnimation ("ready", false);
		TimersManager.SetTimer(this, npcData.waitTime, Action);
	}

	/// <summary>
	/// Blocks Action and cancels both timers so no board appears after leaving play.
	/// </summary>
	public void EnterResult() {
		dust = true;
        PlayAnimation("none", false);
		TimersManager.ClearTimer(WaitAction);
        TimersManager.ClearTimer(Action);
	}

	public void GoToMain() {
		dust = true;
        PlayAnimation("none", false);
		TimersManager.ClearTimer(WaitAction);
        TimersManager.ClearTimer(Action);
	}
	
	/// <summary>
	/// Only sets dust, so a pending Action still fires but returns at once.
	/// </summary>
	public void StartFever()
    {
        dust = true;
    }
    
    public void SetupFever()
    {
        dust = true;
        PlayAnimation("none", false);
    }
	
	/// <summary>
	/// Clears dust. A finished round moves to the next stage; otherwise the normal turn loop
	/// resumes from "ready".
	/// </summary>
	public void EndFever(bool roundFinshed)
    {
		dust = false;
		if (roundFinshed) {
            ingame.ShowHitCount(false);
			gameCtrl.NextStage();
            gameCtrl.ShowFlash(false);
        } else {
            PlayAnimation("ready", false);
            TimersManager.SetTimer(this, npcData.waitTime, Action);
		}
	}
}

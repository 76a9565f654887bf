/*
 * Runs the timed fever bonus round. StartFever carries the normal game's combo and score in,
 * changes the camera size and scenery, and sets up the fever NPCs. StartFeverTime arms a timer
 * tied to EndFeverTime, which plays the ending and hands control to GameController. Each hit goes
 * through CalcScore, which grows the combo and, past ultaEnterCount fever hits, enters ultra mode
 * with a rising score multiplier; Miss undoes all of it. EndFever returns the combo and score to
 * InGame, and Update keeps the time slider in step with the running timer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class FeverGame : MonoBehaviour {

	[SerializeField] int ultaEnterCount = 5;
	[SerializeField] float ultraFeverStartVal = 2f;

	[SerializeField] GameObject root;
	[SerializeField] BruceLeeFever bruceLeeFever;

    [SerializeField]
    GameController gameCtrl;

    [SerializeField] InGame ingame;

	[SerializeField] FeverNPCController feverNpcCtrl;

	[SerializeField] GameObject feverEnv;
	[SerializeField] SkeletonAnimation fxLightSka;
	[SerializeField] SkeletonAnimation fxRightSka;
	[SerializeField] SkeletonAnimation fxLeftSka;
	[SerializeField] GameObject ultraBackground;
	[SerializeField] SkeletonAnimation ultraSka;
	[SerializeField] SkeletonAnimation ultraXSka;
	[SerializeField] SkeletonAnimation ultraBeamSka;

	[SerializeField] UICombo uiCombo;

	[SerializeField] Slider feverTimeSlider;
	[SerializeField] Text totalScoreText;
	[SerializeField] float feverTime = 8f;

	[SerializeField] int totalScore;
	[SerializeField] int comboCount;
	[SerializeField] Slider comboSlider;
	[SerializeField] DOTweenAnimation comboSliderGauge;
	[SerializeField] int feverComboCount;

	[SerializeField] bool feverTimeFinished;
    #region Unity Lifecycle Events

    void Awake() {

		// The time slider counts down, from feverTime at the start to 0 as the timer runs out.
		feverTimeSlider.maxValue = feverTime;
		feverTimeSlider.minValue = 0;

		fxLightSka.Initialize (true);
		ultraSka.Initialize (true);
		ultraXSka.Initialize (true);
		ultraBeamSka.Initialize (true);
	}

    #endregion

    #region 애니메이션 효과

    public void PlayLeftEffect(bool ultra) {

		fxLeftSka.gameObject.SetActive (true);
		fxLeftSka.state.SetAnimation (0, "hit_fever", false);

		fxLightSka.gameObject.SetActive (true);

		if (ultra) {
			fxLightSka.state.SetAnimation (0, "pink_left_ultra", false);
		} else {
			fxLightSka.state.SetAnimation (0, "pink_left", false);
		}
	}

	public void PlayRightEffect(bool ultra) {

		fxRightSka.gameObject.SetActive (true);
		fxRightSka.state.SetAnimation (0, "hit_fever", false);

		fxLightSka.gameObject.SetActive (true);

		if (ultra) {
			fxLightSka.state.SetAnimation (0, "pink_right_ultra", false);
		} else {
			fxLightSka.state.SetAnimation (0, "pink_right", false);
		}
	}

	public void PlayPairEffect() {

		fxLightSka.gameObject.SetActive (true);
		fxLightSka.state.SetAnimation (0, "pink_fair", false);
	}

	public void PlayPairAttackEffect() {

		fxLeftSka.gameObject.SetActive (true);
		fxLeftSka.state.SetAnimation (0, "hit_fever", false);
		fxRightSka.gameObject.SetActive (true);
		fxRightSka.state.SetAnimation (0, "hit_fever", false);
	}

	#endregion

	#region Fever Attack Logic

	public void CalcScore(float elapsedTime, string npcSide) {

		NPCData npc = DBManager.Instance().GetNpcData(gameCtrl.GetRound(), System.Math.Max(1, gameCtrl.GetStage()));

		// 콤보 체크해서 타입에 따른 효과 출력
		comboCount++;
		// comboCount carries over from the normal game and scales the score. feverComboCount
		// counts only fever hits and decides when ultra mode begins.
		feverComboCount++;

		// 이펙트 플레이
		if ("left" == npcSide) {
			PlayLeftEffect (true);
		} else {
			PlayRightEffect (true);
		}

		// 점수 계산
		float ultraRate = 1f;
		// With ultaEnterCount at 5, hits 1 to 5 fill the combo slider and hit 6 onward is ultra.
		if (feverComboCount > ultaEnterCount) {

			// The ultra background, the beam and the faster music switch on only once, on the
			// first ultra hit.
			if (ultaEnterCount + 1 == feverComboCount) {

				ultraBackground.SetActive (true);

				ultraBeamSka.gameObject.SetActive (true);
				ultraBeamSka.state.SetAnimation (0, "ultrabeam", true);
				gameCtrl.SetInGameBgmSpeed (1.3f);
			}
			ultraSka.gameObject.SetActive (true);
			ultraSka.state.SetAnimation (0, "ultra", false);

			if (gameCtrl.playSound)
				AudioManager.Main.PlayNewSound ("ultra_hit");

			string aniName = string.Empty;
			// This picks the multiplier animation name by dropping a zero fraction: 2 gives "2",
			// and 2.5 gives "2.5".
			int iVal = (int)ultraFeverStartVal;
			if (ultraFeverStartVal - iVal > 0f) {
				aniName = ultraFeverStartVal.ToString ("F1");
			} else {
				aniName = ultraFeverStartVal.ToString ("F0");
			}

			ultraXSka.gameObject.SetActive (true);
			ultraXSka.state.SetAnimation (0, aniName, false);

			// The hit uses the multiplier from before it steps up, so hits 6, 7 and 8 score x2,
			// x2.5 and x3. The multiplier stops rising at 9.
			ultraRate = ultraFeverStartVal;
			ultraFeverStartVal += 0.5f;
			if (ultraFeverStartVal > 9) {
				ultraFeverStartVal = 9;
			}

		} else {

			comboSlider.value = feverComboCount;

			if (feverComboCount >= ultaEnterCount) {

				// This is reached only on the hit equal to ultaEnterCount, because later hits take
				// the ultra branch, so the gauge tween restarts once, on the last hit before
				// ultra.
				comboSliderGauge.DORestart (false);
			}
		}

		// 점수는 일반 게임 보다 강하게
		int score = npc.score;
		// Example: npc.score 100 with comboCount 10 gives 100 + (int)(100 * 10 * 0.05) = 150, and
		// then x2 in ultra gives 300. Each cast truncates.
		score += (int)(score * comboCount * 0.05f);
		score = (int)(score * ultraRate);
		totalScore += score;
		totalScoreText.text = totalScore.ToString ();

		// 콤보 카운터 연출
		uiCombo.PlayEffect (comboCount);
	}

	public void Miss() {

		// 콤보 카운터를 초기화 해주고 애니메이션 재생
		comboCount = 0;
		uiCombo.PlayEffect (comboCount);

		// fever combo count 초기화
		feverComboCount = 0;

		// ultraFeverStartVal 초기화
		ultraFeverStartVal = 2f;

		comboSlider.value = feverComboCount;
		// Rewinding and then pausing puts the gauge tween back at its start without letting it
		// play.
		comboSliderGauge.DORewind ();
		comboSliderGauge.DOPause ();
		ultraBackground.SetActive (false);
		ultraSka.state.SetAnimation (0, "none", false);
		ultraXSka.state.SetAnimation (0, "none", false);
		ultraBeamSka.gameObject.SetActive (false);
		gameCtrl.SetInGameBgmSpeed (1.2f);
	}

    #endregion

    #region Fever Event

    public void StartFever(int comboCount, int totalScore) {

		// 새로 피버용 시작되는 카운트는 초기화
		feverComboCount = 0;
		// Only the fever-only counters reset here; the combo and score passed in are kept.
		ultraFeverStartVal = 2f;
		comboSlider.value = feverComboCount;

		this.comboCount = comboCount;
		uiCombo.SetComboCount (comboCount);

		this.totalScore = totalScore;
		totalScoreText.text = this.totalScore.ToString ();

		// 기존 로비 배경을 숨겨 주고 피버 배경을 켜준다.
		Camera.main.orthographicSize = 7f;
		feverEnv.SetActive (true);
		bruceLeeFever.StartFever ();
		root.SetActive(true);

		feverNpcCtrl.gameObject.SetActive (true);
		int round = gameCtrl.GetRound ();

		// The round is capped at 4 and the trainer raised to at least 1. SetupFever then clamps
		// the round again.
		if (round > 4)
			round = 4;

		int trainer = gameCtrl.GetStage ();
		if (trainer < 1)
			trainer = 1;

		feverNpcCtrl.SetupFever (round, trainer);

		feverTimeSlider.value = feverTime;
	}

	public void EndFever() {

		ingame.FeverToInGameData (comboCount, totalScore);

		ultraSka.gameObject.SetActive (false);
		ultraXSka.gameObject.SetActive (false);
		ultraBeamSka.gameObject.SetActive (false);
		// This restores the camera size that StartFever changed to 7.
		Camera.main.orthographicSize = 6.33f;
		feverEnv.SetActive (false);
		feverNpcCtrl.gameObject.SetActive (false);

		root.SetActive(false);
	}

    public void Show(bool show) {

        root.SetActive(show);
    }

    #endregion

    void Update() {

		// The timer is looked up by its callback. While none is found, the slider keeps its last
		// value.
		Timers.Timer timer = Timers.TimersManager.GetTimerByName (EndFeverTime);
		if (timer != null) {

			float time = feverTime - timer.ElapsedTime ();
            feverTimeSlider.value = time;
		}
	}


	#region life cycle

	private void OnStart(TrackEntry te) {

	}

	private void OnComplete(TrackEntry te) {

	}

	#endregion

	// 피버 게임의 모든 시작점
	public void StartFeverTime() {

		// Clearing first stops a restart from leaving two timers running, each of which would end
		// the fever.
		Timers.TimersManager.ClearTimer (EndFeverTime);
		Timers.TimersManager.SetTimer (this, feverTime, EndFeverTime);
		feverTimeFinished = false;
	}


	private void OnEvent(TrackEntry entry, Spine.Event e) {


	}

	public bool FeverTimeFinshed() {

		return feverTimeFinished;
	}

	private void EndFeverTime() {

		// 1. 브루스 리 연출
		bruceLeeFever.EndFeverTime();

		// 2. NPC 연출(쓰러지기)
		feverNpcCtrl.EndFeverTime ();

		ToInGame ();

		// This is set after the ending steps, so callers polling FeverTimeFinshed see true only
		// once those steps have run.
		feverTimeFinished = true;
	}

	void ToInGame() {

		gameCtrl.EndFever ();

		feverEnv.SetActive (false);
		feverNpcCtrl.gameObject.SetActive (false);
	}
}

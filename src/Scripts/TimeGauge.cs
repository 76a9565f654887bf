/*
 * Fills a slider from 0 up to waitTime seconds each time the object is enabled, then hides itself
 * once the time has passed. If TR is TIME_OVER, it then plays the in-game bonus time animation
 * when BruceLee reports bonus time items, and otherwise asks GameController to show the result.
 * StopWait and ReStartWait pause and resume the count without resetting it.
 */
using UnityEngine;
using UnityEngine.UI;


public class TimeGauge : MonoBehaviour
{
    [SerializeField]
    private float waitTime = 3f;

    [SerializeField]
    private float elapsedTime;

    [SerializeField]
    private bool startWait;

    [SerializeField]
    private TIMER_RESULT TR;

	private GameController gameCtrl;

    [SerializeField]
    private InGame ingame;

    [SerializeField]
    private BruceLee bruceLee;

    [SerializeField]
    private Slider slider;

    void Awake() {

        gameCtrl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        slider.maxValue = waitTime;
    }

    void OnEnable() {
        StartWait();
    }

    void Update() {

        if (startWait) {
            elapsedTime += Time.deltaTime;

            // The slider is not updated on the frame the time runs out. Because the object is
            // deactivated here, OnEnable restarts the count from zero the next time it is shown.
            if (elapsedTime > waitTime) {
                
                StopWait();
                this.gameObject.SetActive(false);

                if (TR == TIMER_RESULT.TIME_OVER) {
                    // 보너스 타임
                    int count = bruceLee.GetBonusTimeItem();

                    if (count > 0) {
                        ingame.BonusTimeAnimation();
                    }
                    else {
                        gameCtrl.ShowResult();
                    }
                }
			}
			else {
				slider.value = elapsedTime;
			}
        }
    }


    private void StartWait() {
        startWait = true;
        elapsedTime = 0f;
    }

    public void StopWait() {
        startWait = false;
    }

    public void ReStartWait() {
		startWait = true;
    }
}

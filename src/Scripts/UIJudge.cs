/*
 * Shows one judgement object from judges at a time. PlayEffect hides them all, activates the given
 * index, collapses the scale to zero and replays the tween. When the tween reports completion, End
 * hides them all half a second later.
 */
using DG.Tweening;
using UnityEngine;

public class UIJudge : MonoBehaviour
{
    [SerializeField]
    private GameObject[] judges;

    void Awake() {

        for (int i = 0; i < judges.Length; i++ ) {
            judges[i].SetActive(false);
        }

        this.gameObject.transform.localScale = Vector3.zero;
    }

    public void PlayEffect(int judge) {

        // Cancelling a pending End keeps an earlier timer from hiding the judgement shown now.
        CancelInvoke("End");

        for (int i = 0; i < judges.Length; ++i) {
            judges[i].SetActive(false);
        }

        judges[judge].SetActive(true);

        this.gameObject.transform.localScale = Vector3.zero;

        GetComponent<DOTweenAnimation>().DORestart(false);
    }

    public void OnTweenComplete() {
        Invoke("End", 0.5f);
    }

    private void End() {

        for (int i = 0; i < judges.Length; ++i) {
            judges[i].SetActive(false);
        }
    }
}

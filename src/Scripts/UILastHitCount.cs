/*
 * Displays a final hit count as text, activating the object and replaying its tween from zero
 * scale; tween completion schedules End half a second later.
 */
using DG.Tweening;
using UnityEngine;

public class UILastHitCount : MonoBehaviour
{
    [SerializeField]
    private GameController gameCtrl;

    public void PlayEffect(int hitCount) {

        this.gameObject.SetActive(true);

        GetComponent<UnityEngine.UI.Text>().text = hitCount.ToString();
        this.gameObject.transform.localScale = Vector3.zero;

        GetComponent<DOTweenAnimation>().DORestart(false);
    }

    public void OnTweenComplete() {
        Invoke("End", 0.5f);
    }

    private void End() {
    }
}

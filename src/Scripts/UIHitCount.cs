/*
 * Shows a hit count of up to three digits, with one Text object per digit: go1 ones, go2 tens, go3
 * hundreds. PlayEffect writes the digits and replays a digit's first tween when that digit has
 * just wrapped to zero. SetCount writes the digits without animation. The On*Complete methods play
 * each digit's second tween. Counts of 1000 or more change nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHitCount : MonoBehaviour
{
    [SerializeField]
    private GameObject go1;

    [SerializeField]
    private GameObject go2;

    [SerializeField]
    private GameObject go3;

    /// <summary>
    /// Each array needs at least two tweens: index 0 is played by PlayEffect and index 1 by the
    /// matching On*Complete.
    /// </summary>
    private DOTweenAnimation[] ta1;
    private DOTweenAnimation[] ta2;
    private DOTweenAnimation[] ta3;

    void Awake() {

        ta1 = go1.GetComponents<DOTweenAnimation>();
        ta2 = go2.GetComponents<DOTweenAnimation>();
        ta3 = go3.GetComponents<DOTweenAnimation>();

        // Only the ones digit starts out active.
        go2.SetActive(false);
        go3.SetActive(false);
    }

    public void PlayEffect(int hitcount) {

        // Negative counts also take this branch and are shown with a minus sign.
        if (hitcount < 10) {

            go1.SetActive(true);
            go1.GetComponent<Text>().text = hitcount.ToString();

            ta1[0].DORestart(false);
        }
        else if (hitcount < 100) {

            go2.SetActive(true);
            // For 47: tens 4, ones 7.
            int value2 = hitcount / 10;
            go2.GetComponent<Text>().text = value2.ToString();

            int value1 = hitcount % 10;
            go1.SetActive(true);
            go1.GetComponent<Text>().text = value1.ToString();

			ta1[0].DORestart(false);

            // The ones tween plays on every hit, but the tens tween plays only when the ones digit
            // has wrapped to 0, e.g. at 40 but not at 47.
            if (value1 == 0)
                ta2[0].DORestart(false);
        }
        else if (hitcount < 1000) {

            go3.SetActive(true);
            int value3 = hitcount / 100;
            go3.GetComponent<Text>().text = value3.ToString();

            // value2 keeps the last two digits: for 305, value2 is 5, giving tens 0, hundreds 3
            // and ones 5.
            int value2 = hitcount % 100;
            int value22 = value2 / 10;

            go2.SetActive(true);
            go2.GetComponent<Text>().text = value22.ToString();

            int value1 = hitcount % 10;
            go1.SetActive(true);
            go1.GetComponent<Text>().text = value1.ToString();

			ta1[0].DORestart(false);

            if (value1 == 0) {
				ta2[0].DORestart(false);
                // Hundreds animate only when the last two digits are 00, e.g. at 300.
                if (value2 == 0)
                    ta3[0].DORestart(false);   
            }
        }
    }

    public void SetCount(int hitcount) {

        // All digits are hidden first so a smaller count leaves no higher digit showing;
        // PlayEffect does not do this.
        go1.SetActive(false);
        go2.SetActive(false);
        go3.SetActive(false);

        if (hitcount < 10)
        {

            go1.SetActive(true);
            go1.GetComponent<Text>().text = hitcount.ToString();
        }
        else if (hitcount < 100)
        {

            go2.SetActive(true);
            int value2 = hitcount / 10;
            go2.GetComponent<Text>().text = value2.ToString();

            int value1 = hitcount % 10;
            go1.SetActive(true);
            go1.GetComponent<Text>().text = value1.ToString();
        }
        else if (hitcount < 1000)
        {

            go3.SetActive(true);
            int value3 = hitcount / 100;
            go3.GetComponent<Text>().text = value3.ToString();

            int value2 = hitcount % 100;
            int value22 = value2 / 10;

            go2.SetActive(true);
            go2.GetComponent<Text>().text = value22.ToString();

            int value1 = hitcount % 10;
            go1.SetActive(true);
            go1.GetComponent<Text>().text = value1.ToString();
        }
    }

    public void On1Complete() {
        ta1[1].DORestart(false);
    }

    public void On2Complete() {
        ta2[1].DORestart(false);
    }

    public void On3Complete() {
        ta3[1].DORestart(false);
    }

    /// <summary>
    /// Writes "0" into all three digits without changing which of them are active.
    /// </summary>
    public void Reset() {
        go3.GetComponent<Text>().text = "0";
        go2.GetComponent<Text>().text = "0";
        go1.GetComponent<Text>().text = "0";
    }

    public void Hide() {
        go1.SetActive(false);
        go2.SetActive(false);
        go3.SetActive(false);
    }
}

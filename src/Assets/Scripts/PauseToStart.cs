/*
 * Counts down a resume delay in real seconds, showing 3, 2, 1 in pauseCount, then hides itself and
 * sets Time.timeScale back to 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PauseToStart : MonoBehaviour {

    private const int MAX_PAUSE_COUNT = 3;

    [SerializeField] GameController gameCtrl;
    [SerializeField] Text pauseCount;

    private int currentTime;

    void OnEnable()
    {
        pauseCount.text = MAX_PAUSE_COUNT.ToString();
        StartCoroutine(WaitForRealTime(1f));
    }

    void OnDisable()
    {
        StopCoroutine(WaitForRealTime(1f));
        // Reset so the next enable counts from three again.
        currentTime = 0;
    }

    public IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // Real time keeps running whatever Time.timeScale is, unlike scaled time.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {            
                yield return 0;
            }

            // Ticks 1 and 2 play a sound and show 2 then 1; tick 3 resets the count, deactivates
            // the object and resumes time.
            currentTime++;
            if (currentTime >= MAX_PAUSE_COUNT)
            {
                currentTime = 0;
                gameObject.SetActive(false);
                Time.timeScale = 1f;
            }
            else
            {
                if (gameCtrl.playSound)
                {
                    AudioManager.Main.PlayNewSound("Button_2");
                }

                pauseCount.text = (MAX_PAUSE_COUNT - currentTime).ToString();
                // Each tick starts a new coroutine and this one breaks out, so the outer loop runs
                // once per coroutine.
                StartCoroutine(WaitForRealTime(1f));
            }            


            break;
        }
    }
}

/*
 * Shows the "rewardedVideo" ad placement with the caller's options; Awake sets Instance.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    public static UnityAdsManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowRewardedAd(ShowOptions options)
    {
        Advertisement.Show("rewardedVideo", options);
    }
}

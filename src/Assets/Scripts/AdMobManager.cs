/*
 * Keeps one persistent interstitial ad manager that loads an ad on startup, shows it when asked
 * and loads a fresh one after it closes. ShowInterstitialAd stores the caller's close and fail
 * callbacks and shows the ad at once if it is loaded; otherwise it rebuilds the ad and shows it
 * from the loaded handler. The close handler runs the close callback, then destroys the ad and
 * requests the next one.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using GoogleMobileAds;

public class AdMobManager : MonoBehaviour
{
	public static AdMobManager m_instance = null;
	[SerializeField] string android_Interstitial_Id;
	[SerializeField] string ios_Interstitial_Id;

	InterstitialAd interstitialAd;

	System.Action OnClosedInterstitialAd;
	System.Action OnFailedInterstitialAd;

	void Awake()
	{
		// Only the first instance survives; any later copy destroys its own GameObject.
		if (m_instance != null)
			Destroy(gameObject);
		else
		{
			DontDestroyOnLoad(this);
			DontDestroyOnLoad(gameObject);
			m_instance = this;
			RequestInterstitialAd();
		}
	}

	void RequestInterstitialAd()
	{
		// Clears any callbacks left from the previous show, so a new ad starts with none.
		OnClosedInterstitialAd = null;
		OnFailedInterstitialAd = null;

		interstitialAd = new InterstitialAd(android_Interstitial_Id);
		AdRequest request = new AdRequest.Builder().Build();
		interstitialAd.LoadAd(request);
		interstitialAd.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
	}

	void OnDestroy()
	{
	}

	void HandleOnInterstitialAdClosed(object sender, EventArgs args)
	{
		if (OnClosedInterstitialAd != null)
			OnClosedInterstitialAd();

		interstitialAd.Destroy();
		RequestInterstitialAd();
	}

	/// <summary>
	/// Runs the fail callback and destroys the ad without requesting another.
	/// </summary>
	void HandleOnInterstitialAdFailedToLoad(object sender, EventArgs args)
	{
		if (OnFailedInterstitialAd != null)
			OnFailedInterstitialAd();

		interstitialAd.Destroy();
	}

	/// <summary>
	/// インタースティシャル広告を表示する。
	/// </summary>
	public void ShowInterstitialAd(System.Action onclose,System.Action onfail)
	{
		bool isLoaded = false;

		if (!interstitialAd.IsLoaded())
		{
			interstitialAd.Destroy();
			RequestInterstitialAd();
			interstitialAd.OnAdLoaded += HandleOnInterstitialAdLoaded;
		}
		else
		{
			isLoaded = true;

		}

		// Set after RequestInterstitialAd, because that call clears both callbacks and would
		// otherwise drop these.
		OnClosedInterstitialAd = onclose;
		OnFailedInterstitialAd = onfail;
		interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;

		if (isLoaded)
		{
			interstitialAd.Show();
		}
	}

	void HandleOnInterstitialAdLoaded(object sender, EventArgs args)
	{
		interstitialAd.Show();
	}
}

// A stand-in for the ad service: banners and interstitials are printed, never shown, and none while
// the player has no-ads.
using System;
using UnityEngine;
using TeltaNix.GameSave;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
	public class AdsManager : Singleton<AdsManager>
	{
		// Set only by a test: an interstitial has loaded.
		public bool interstitialLoaded;

		bool noAds => PlayerDataManager.IsInstanceExists && PlayerDataManager.instance.noAds;

		public void ShowBannerAd ()
		{
			if (!noAds) Debug.Log ("[Ads] banner shown");
		}

		public void HideBannerAd () => Debug.Log ("[Ads] banner hidden");
		public bool IsInterstitialAdReady () => interstitialLoaded && !noAds;

		public void ShowInterstitialAd (Action<bool> onClosed)
		{
			Debug.Log ("[Ads] interstitial shown and closed");
			onClosed (true);
		}
	}
}

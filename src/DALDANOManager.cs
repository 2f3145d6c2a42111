/*
 * Loads scenes by name or index, optionally behind an interstitial ad, and asks the player for a
 * like through the tips dialog. Both LoadScene overloads hand a loading action to Load. Load runs
 * that action at once, or only after the ad closes. LikeUs reads a saved pref, shows a localized
 * dialog, and on confirm opens likeUsURL and saves the pref as 1.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Tips;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
	/// <summary>
	/// Loads scenes, showing a ready interstitial first where asked, and asks the player for a like.
	/// </summary>
	public class DALDANOManager : Singleton<DALDANOManager>
	{
		public string likeUsURL;
		public string likeUsPrefKey;

		[Header ("Like Us Tips Config")]
		public string likeUsTips;
		public string likeUsConfirm;
		public string likeUsCancel;

		public void LoadScene (int buildIndex, bool showInterstitial, bool loadAsync)
		{
			Load (showInterstitial, () => SceneManager.LoadScene (buildIndex));
		}

		public void LoadScene (string sceneName, bool showInterstitial, bool loadAsync)
		{
			Load (showInterstitial, () => SceneManager.LoadScene (sceneName));
		}

		private void Load (bool showInterstitial, Action load)
		{
			if (showInterstitial && AdsManager.IsInstanceExists && AdsManager.instance.IsInterstitialAdReady ()) {
				// The scene loads once the ad closes, whatever the callback's flag says.
				AdsManager.instance.ShowInterstitialAd ((bool closed) => load ());
			} else {
				load ();
			}
		}

		// Asks for a like unless a confirm was saved earlier and force is off; true when it asked.
		public bool LikeUs (bool force)
		{
			if (!TipsManager.IsInstanceExists || !PlayerDataManager.IsInstanceExists) {
				return false;
			}
			// A missing pref is created with value 0 and is written by the next SaveData.
			UserPref pr = PlayerDataManager.instance.GetUserPref (likeUsPrefKey, 0f);
			if (pr.value == 1 && !force) {
				return false;
			}

			TipsConfig tipsConfig = new TipsConfig ();
			tipsConfig.tips = LocalizationManager.instance.GetLocalizedValue (likeUsTips);
			tipsConfig.confirmText = LocalizationManager.instance.GetLocalizedValue (likeUsConfirm);
			tipsConfig.cancelText = LocalizationManager.instance.GetLocalizedValue (likeUsCancel);
			tipsConfig.showCancelButton = true;
			TipsManager.instance.ShowTips (tipsConfig, (bool success) => {
				if (success) {
					if (ServicesManager.IsInstanceExists) {
						ServicesManager.instance.OpenURL (likeUsURL);
					}
					// pr is the object PlayerDataManager holds, so SaveData writes the 1. A cancel
					// changes nothing, so the next call asks again.
					pr.value = 1;
					PlayerDataManager.instance.SaveData ();
				}
			});
			return true;
		}
	}
}

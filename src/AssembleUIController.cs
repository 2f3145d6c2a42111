/*
 * Connects the assembly screen's UI to AssembleManager's static events. It subscribes in Start,
 * unsubscribes in OnDestroy, and keeps the banner ad shown for the screen's lifetime. Finishing a
 * step fades the assemble canvas out and then asks the manager to prepare the next step, and the
 * canvas is reactivated when the camera arrives. Leave, completion and purchase prompts are built
 * from localized texts and shown through TipsManager, and the user's confirmation decides whether
 * to return to the menu, load the next scene or start a purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.Manager;
using TeltaNix.Localization;
using TeltaNix.Tips;
using TeltaNix.UI;
using TeltaNix.Utils;

namespace TeltaNix.Assemble2D
{
	public class AssembleUIController : MonoBehaviour
	{
		public AnimatingCanvas assembleCanvas;
		public GameObject bannerAds;

		[Header ("Leave Tips Config")]
		public string leaveTips;
		public string leaveConfirm;
		public string leaveCancel;

		[Header ("Complete Tips Config")]
		public string completeTips;
		public string completeConfirm;
		public string completeCancel;

		[Header ("IAP Prompt Config")]
		public string iapPromptText;
		public string iapPromptConfirm;
		public string iapPromptCancel;

		private void Start ()
		{
			// closed by default
			bannerAds.SetActive (false);

			// The events are static, so without the matching removals in OnDestroy a destroyed
			// controller would stay subscribed.
			AssembleManager.PrepareStepEnded += OnPrepareStepEnded;
			AssembleManager.StepEnded += OnStepEnded;
			AssembleManager.AssembleEnded += OnAssembleEnded;
			AssembleManager.ShowIapPrompt += OnShowIapPrompt;

			// start assemble means show banner
			if (AdsManager.IsInstanceExists) {
				AdsManager.instance.ShowBannerAd ();
			}
		}

		private void OnDestroy ()
		{
			AssembleManager.PrepareStepEnded -= OnPrepareStepEnded;
			AssembleManager.StepEnded -= OnStepEnded;
			AssembleManager.AssembleEnded -= OnAssembleEnded;
			AssembleManager.ShowIapPrompt -= OnShowIapPrompt;

			// leave assemble means hide banner
			if (AdsManager.IsInstanceExists) {
				AdsManager.instance.HideBannerAd ();
			}
		}

		public void LeaveAssemble ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (0.7f);
			}

			// Leaving mid-assembly asks for confirmation; once allDone is set, or without
			// TipsManager, it goes back directly.
			if (!AssembleManager.instance.allDone && TipsManager.IsInstanceExists) {
				TipsConfig tipsConfig = new TipsConfig ();
				tipsConfig.tips = LocalizationManager.instance.GetLocalizedValue (leaveTips);
				tipsConfig.confirmText = LocalizationManager.instance.GetLocalizedValue (leaveConfirm);
				tipsConfig.cancelText = LocalizationManager.instance.GetLocalizedValue (leaveCancel);
				tipsConfig.showCancelButton = true;
				TipsManager.instance.ShowTips (tipsConfig, (bool success) => {
					if (success) {
						BackToMenu ();
					}
				});
			} else {
				BackToMenu ();
			}
		}

		private void BackToMenu ()
		{
			if (DALDANOManager.IsInstanceExists) {
				// Loads scene index 0 through DALDANOManager; nothing happens if that manager does
				// not exist.
				DALDANOManager.instance.LoadScene (0, false, false);
			}
		}

		// event callback after last part assembled
		private void OnStepEnded ()
		{
			// The canvas is hidden before the camera moves to the next step, and
			// OnPrepareStepEnded shows it again.
			assembleCanvas.FadeOut (0.2f, () => {
				if (AssembleManager.IsInstanceExists) {
					AssembleManager.instance.PrepareNextStep ();
				}
			}, true);
		}

		// event callback after prepare step animation ended
		private void OnPrepareStepEnded ()
		{
			assembleCanvas.gameObject.SetActive (true);
		}

		private void OnAssembleEnded (string targetSceneName)
		{
			// unlock next scene
			// targetScene != string.Empty ==> test scene
			if (!targetSceneName.Equals (string.Empty) && TipsManager.IsInstanceExists) {
				// gift like us
				if (UnityEngine.Random.Range(0, 2) == 0 && DALDANOManager.IsInstanceExists) {
					if (DALDANOManager.instance.LikeUs(false)) {
						return;
					}
				}

				TipsConfig tipsConfig = new TipsConfig ();
				tipsConfig.tips = LocalizationManager.instance.GetLocalizedValue (completeTips);
				tipsConfig.confirmText = LocalizationManager.instance.GetLocalizedValue (completeConfirm);
				tipsConfig.cancelText = LocalizationManager.instance.GetLocalizedValue (completeCancel);
				tipsConfig.showCancelButton = true;
				TipsManager.instance.ShowTips (tipsConfig, (bool success) => {
					if (success && DALDANOManager.IsInstanceExists) {
						DALDANOManager.instance.LoadScene (targetSceneName, true, false);
					}
				});
			}
		}

		// event callback after part selected and need iap
		private void OnShowIapPrompt (string iapProduct)
		{
			if (TipsManager.IsInstanceExists) {
				TipsConfig tipsConfig = new TipsConfig ();
				tipsConfig.tips = LocalizationManager.instance.GetLocalizedValue (iapPromptText);
				tipsConfig.confirmText = LocalizationManager.instance.GetLocalizedValue (iapPromptConfirm);
				tipsConfig.cancelText = LocalizationManager.instance.GetLocalizedValue (iapPromptCancel);
				tipsConfig.showCancelButton = true;
				// A confirmed prompt starts the purchase, and only a successful purchase ungates
				// the step; the drag that was blocked is not resumed.
				TipsManager.instance.ShowTips (tipsConfig, (bool success) => {
					if (success && StoreManager.IsInstanceExists) {
						StoreManager.instance.Buy (iapProduct, (string id, bool purchaseSuccess) => {
							if (purchaseSuccess) {
								AssembleManager.instance.SetIAPSuccess ();
							}
						});
					}
				});
			}
		}
	}
}

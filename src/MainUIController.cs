/*
 * Runs the main menu by switching between canvases. Once localization reports ready it shows only
 * the main canvas, and each show/close pair fades one canvas out and activates the other in the
 * fade's completion callback. Opening a list also shows the banner ad, and closing it hides the
 * banner. Other buttons restore purchases, turning ads off in saved data on success, open the
 * privacy policy page and load fixed scenes through DALDANOManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.Manager;
using TeltaNix.Assemble2D.SceneManagement;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Tips;
using TeltaNix.UI;

namespace TeltaNix.Assemble2D
{
	public class MainUIController : Singleton<MainUIController>
	{
		public AnimatingCanvas mainCanvas;
		public FadingCanvas settingCanvas;
		public AnimatingCanvas listCanvas;
		public bool showAssembleList;
		public int assembleSceneId;

		public AnimatingCanvas gameCanvas;

		private IEnumerator Start ()
		{
			// wait for localization ready
			while (LocalizationManager.IsInstanceExists && !LocalizationManager.instance.IsReady ()) {
				yield return new WaitForEndOfFrame ();
			}

			// Every secondary canvas starts hidden, so only the main page is visible.
			mainCanvas.gameObject.SetActive (true);
			settingCanvas.gameObject.SetActive (false);
			listCanvas.gameObject.SetActive (false);
			gameCanvas.gameObject.SetActive (false);
		}

		public void ShowSetting ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			// The settings canvas fades in only from the fade-out's completion callback, so the
			// two canvases never show together.
			mainCanvas.FadeOut (0.2f, () => {
				settingCanvas.FadeIn (0.2f, null);
			}, true);
		}

		public void CloseSetting ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (0.7f);
			}

			settingCanvas.FadeOut (0.2f, () => {
				mainCanvas.FadeIn (0.2f, null);
			}, true);
		}

		public void ShowAssembleList ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			mainCanvas.FadeOut (0.5f, () => {
				// When showAssembleList is false, the list is skipped and the scene at
				// assembleSceneId loads directly.
				if (showAssembleList) {
					listCanvas.gameObject.SetActive (true);
					// show banner if list
					if (AdsManager.IsInstanceExists) {
						AdsManager.instance.ShowBannerAd ();
					}
				} else {
					DALDANOManager.instance.LoadScene (assembleSceneId, false, false);
				}
			}, true);
		}

		public void CloseAssembleList ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (0.7f);
			}

			listCanvas.FadeOut (0.2f, () => {
				// Going back reactivates the main canvas without a fade-in.
				mainCanvas.gameObject.SetActive (true);
				// hide banner on back to main page
				if (AdsManager.IsInstanceExists) {
					AdsManager.instance.HideBannerAd ();
				}
			}, true);
		}

		public void ShowGameList ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			mainCanvas.FadeOut (0.5f, () => {
				gameCanvas.gameObject.SetActive (true);
				// show banner if list
				if (AdsManager.IsInstanceExists) {
					AdsManager.instance.ShowBannerAd ();
				}
			}, true);
		}

		public void CloseGameList ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (0.7f);
			}

			gameCanvas.FadeOut (0.2f, () => {
				mainCanvas.gameObject.SetActive (true);
				// hide banner on back to main page
				if (AdsManager.IsInstanceExists) {
					AdsManager.instance.HideBannerAd ();
				}
			}, true);
		}

		public void RestorePurchase ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			if (StoreManager.IsInstanceExists) {
				// Any successful restore callback sets the no-ads flag and saves it, whatever
				// product id it reports.
				StoreManager.instance.Restore ((string productId, bool success) => {
					if (success && PlayerDataManager.IsInstanceExists) {
						PlayerDataManager.instance.SetNoAds (true);
						PlayerDataManager.instance.SaveData ();
					}
				});
			}
		}

		public void ShowPrivacyPolicy ()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			if (ServicesManager.IsInstanceExists) {
				ServicesManager.instance.OpenURL ("http://www.studio.example/games/privacy-policy");
			}
		}

		public void OpenXBotScene()
		{
			if (AudioPlayer.IsInstanceExists) {
				AudioPlayer.instance.PlaySFX (1f);
			}

			if (DALDANOManager.IsInstanceExists) {
				DALDANOManager.instance.LoadScene ("Xbot-Dino", false, false);
			}
		}
	}
}

/*
 * Shows a lock icon on a menu item whose scene is not active. Selecting an active item plays a
 * click sound, scales the button up while fading it out, then loads the scene; an inactive item
 * calls LoadScene straight away.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.Assemble2D.SceneManagement;

namespace TeltaNix.Assemble2D
{
	public class MenuItemController : MonoBehaviour
	{
		public GameObject lockIcon;
		public AudioClip missionSelectClip;
		public string loadSceneName;

		private SceneLoader sceneLoader;
		private CanvasGroup canvasGroup;

		private void Awake ()
		{
			// The scene is looked up once, and when it is null the item never updates its lock
			// icon and ignores clicks.
			sceneLoader = SceneLibrary.instance.GetScene (loadSceneName);
			canvasGroup = GetComponent<CanvasGroup> ();
		}

		private void OnEnable ()
		{
			// check lock state when enabled
			if (sceneLoader != null) {
				lockIcon.SetActive (!sceneLoader.IsActive ());
			}
		}

		public void SelectMenu ()
		{
			// mission available
			if (sceneLoader != null) {
				if (sceneLoader.IsActive ()) {
					if (AudioPlayer.IsInstanceExists) {
						AudioPlayer.instance.PlaySFX (missionSelectClip, 1f);
					}
					// Disabling the button stops a second tap from restarting the animation.
					GetComponent<Button> ().interactable = false;
					iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.one * 1.15f, "time", 0.4f, "oncomplete", "OnAnimationComplete"));
					// The fade starts at 0.3 s and lasts 0.1 s, ending with the 0.4 s scale whose
					// oncomplete loads the scene.
					iTween.ValueTo (gameObject, iTween.Hash ("from", 1, "to", 0, "time", 0.1f, "delay", 0.3f, "onupdate", "OnUpdateMenuAlpha"));
				} else {
					sceneLoader.LoadScene ();
				}
			}
		}

		private void OnUpdateMenuAlpha (System.Object value)
		{
			if (canvasGroup != null) {
				canvasGroup.alpha = (float)value;
			}
		}

		private void OnAnimationComplete ()
		{
			sceneLoader.LoadScene ();
		}
	}
}

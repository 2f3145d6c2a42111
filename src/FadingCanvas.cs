using System;
using System.Collections;
using UnityEngine;

namespace TeltaNix.UI
{
	/// <summary>
	/// A canvas shown and hidden by fading its CanvasGroup's alpha.
	/// </summary>
	[RequireComponent (typeof(CanvasGroup))]
	public class FadingCanvas : MonoBehaviour
	{
		public void FadeIn (float time, Action onComplete)
		{
			gameObject.SetActive (true);
			GetComponent<CanvasGroup> ().alpha = 0f;
			StartCoroutine (Fade (1f, time, false, onComplete));
		}

		// With deactivate the canvas ends inactive at full alpha, so a plain SetActive shows it again.
		public void FadeOut (float time, Action onComplete, bool deactivate)
		{
			StartCoroutine (Fade (0f, time, deactivate, onComplete));
		}

		private IEnumerator Fade (float to, float time, bool deactivate, Action onComplete)
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup> ();
			float from = canvasGroup.alpha;
			for (float t = 0f; t < time; t += Time.deltaTime) {
				canvasGroup.alpha = Mathf.Lerp (from, to, t / time);
				yield return null;
			}
			canvasGroup.alpha = to;
			if (deactivate) {
				gameObject.SetActive (false);
				canvasGroup.alpha = 1f;
			}
			if (onComplete != null) {
				onComplete ();
			}
		}
	}
}

/*
 * Drives a step-by-step 2D assembly. Start files every child Part into steps[part.step], and after
 * 1.5 s it initialises all steps and prepares step 0. Preparing a step tweens the main camera to
 * that step's framing and raises PrepareStepEnded when the move completes. Drag events from
 * PartListController spawn a FloatingPart, and on release a 2D raycast under the pointer looks for
 * a Part with the dragged id. Once every part of the current step is assembled, currentStep
 * advances and StepEnded fires; a listener must then call PrepareNextStep, and going past the last
 * step restores the camera and raises AssembleEnded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TeltaNix.Utils;
using TeltaNix.Bridge;
using TeltaNix.GameSave;

namespace TeltaNix.Assemble2D
{
	public class AssembleManager : Singleton<AssembleManager>
	{
		public static event Action PrepareStepEnded;
		/// <summary>
		/// Raised after currentStep has already advanced; AssembleUIController responds by calling
		/// PrepareNextStep.
		/// </summary>
		public static event Action StepEnded;
		public static event Action<string> AssembleEnded;

		public FloatingPart floatingPartPrefab;
		/// <summary>
		/// Serves as the analytics event name for step tracking and as the saved pref key that is
		/// set to 1 on completion.
		/// </summary>
		public string assemblePrefKey;
		public string targetSceneName;
		/// <summary>
		/// Indexed by Part.step, so each part's step must be a valid index into this array.
		/// </summary>
		public AssembleStep[] steps;
		public string iapProduct;

		public int currentStep {
			get;
			private set;
		}

		public bool allDone {
			get;
			private set;
		}

		[Header ("Audio Clips")]
		public AudioClip beginClip;
		public AudioClip[] endClips;
		public AudioClip errorClip;
		public AudioClip stepClear;
		public AudioClip allDoneClip;

		[Header ("Color Setting")]
		public Color activeColor;
		public Color inactiveColor;
		public Color indicatorColor;
		public Color waitAssembleColor;

		/// <summary>
		/// Step index gated behind iapProduct; with the default -1 no step matches, so
		/// isStepAvailable is always true.
		/// </summary>
		public int iapStep = -1;
		public static event Action<string> ShowIapPrompt;

		public bool isStepAvailable {
			get {
				return currentStep != iapStep || iapSuccess;
			}
		}

		private bool iapSuccess;
		private AudioSource audioSource;
		private FloatingPart floatingPart;
		private Part targetPart;
		private Vector3 cameraInitPosition;
		private float cameraInitSize;

		protected override void Awake ()
		{
			base.Awake ();
		}

		private void Start ()
		{
			audioSource = GetComponent<AudioSource> ();
			// The true argument includes inactive children, so hidden parts are registered too.
			Part[] parts = GetComponentsInChildren<Part> (true);
			foreach (Part part in parts) {
				steps [part.step].AddPart (part);
			}

			cameraInitPosition = Camera.main.transform.position;
			cameraInitSize = Camera.main.orthographicSize;

			// A stored value of 1 for iapProduct marks the purchase as made.
			if (iapStep > 0 && PlayerDataManager.IsInstanceExists) {
				UserPref pr = PlayerDataManager.instance.GetUserPref (iapProduct, 0f);
				iapSuccess = pr.value == 1;
			}

			allDone = false;
			currentStep = 0;
			StartCoroutine (BeginAssemble ());
		}

		private void OnEnable ()
		{
			PartListController.PartAssembleBegan += OnPartAssembleBegan;
			PartListController.PartAssembleEnded += OnPartAssembleEnded;
		}

		private void OnDisable ()
		{
			PartListController.PartAssembleBegan -= OnPartAssembleBegan;
			PartListController.PartAssembleEnded -= OnPartAssembleEnded;
		}

		private IEnumerator BeginAssemble ()
		{
			yield return new WaitForSeconds (1.5f);
			foreach (AssembleStep step in steps) {
				step.Init ();
			}
			PrepareNextStep ();
		}

		public void PrepareNextStep ()
		{
			// track assemble step
			if (ServicesManager.IsInstanceExists) {
				ServicesManager.instance.LogEvent (assemblePrefKey, "step", currentStep.ToString ());
			}

			if (currentStep < 0) {
				Debug.LogError ("[AssembleManager.PrepareAssemble] Error step id " + currentStep);
				return;
			}

			if (currentStep >= steps.Length) {
				allDone = true;
				// Duration is Lerp(1.5, 0.5, t), where t is the current size over the initial
				// size, clamped to 0..1: at half the initial size it is 1.0 s, and at or above the
				// initial size it is 0.5 s.
				PositionCamera (cameraInitPosition, cameraInitSize, Mathf.Lerp (1.5f, 0.5f, Camera.main.orthographicSize / cameraInitSize), "OnAssembleEnded");
				return;
			}

			steps [currentStep].PrepareStep ();
			PositionCamera (steps [currentStep].cameraPosition, steps [currentStep].cameraSize, 0.8f, "OnPrepareStepEnded");
		}

		public void SetIAPSuccess ()
		{
			iapSuccess = true;
		}

		/// <summary>
		/// Only the move's oncomplete, sent by name to this object, triggers the follow-up method;
		/// the size tween runs for the same duration.
		/// </summary>
		private void PositionCamera (Vector3 position, float size, float duration, string oncomplete)
		{
			iTween.MoveTo (Camera.main.gameObject, iTween.Hash ("position", position, "time", duration, "oncomplete", oncomplete, "oncompletetarget", gameObject));
			iTween.ValueTo (gameObject, iTween.Hash ("from", Camera.main.orthographicSize, "to", size, "time", duration, "onupdate", "OnUpdateCameraSize"));
		}

		private void OnUpdateCameraSize (object value)
		{
			Camera.main.orthographicSize = (float)value;
		}

		// event callback after prepare step animation ended
		private void OnPrepareStepEnded ()
		{
			if (!isStepAvailable && ShowIapPrompt != null) {
				ShowIapPrompt (iapProduct);
			}

			if (PrepareStepEnded != null) {
				PrepareStepEnded ();
			}
		}

		// event callback after all assemble ended
		private void OnAssembleEnded ()
		{
			audioSource.clip = allDoneClip;
			audioSource.Play ();

			if (PlayerDataManager.IsInstanceExists) {
				UserPref pr = PlayerDataManager.instance.GetUserPref (assemblePrefKey, 0f);
				pr.value = 1;
				PlayerDataManager.instance.SaveData ();
			}

			if (AssembleEnded != null) {
				AssembleEnded (targetSceneName);
			}
		}

		public List<Part> GetPartList ()
		{
			// Valid only while currentStep is below steps.Length.
			return steps [currentStep].GetPartList ();
		}

		public Part GetPart (string partId)
		{
			return steps [currentStep].GetPart (partId);
		}

		// floating part for indicating assemble target
		private void OnPartAssembleBegan (string partId)
		{
			// While the step is gated, a drag only shows the purchase prompt and creates no
			// floating part.
			if (!isStepAvailable && ShowIapPrompt != null) {
				ShowIapPrompt (iapProduct);
				return;
			}

			if (floatingPart != null) {
				Destroy (floatingPart.gameObject);
			}

			Part targetPart = steps [currentStep].GetPart (partId);
			if (targetPart != null) {
				Vector3 mouseWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				floatingPart = Instantiate (floatingPartPrefab, mouseWorld, Quaternion.identity);
				if (floatingPart != null) {
					audioSource.clip = beginClip;
					audioSource.Play ();
					floatingPart.Setup (targetPart);
					this.targetPart = targetPart;
					this.targetPart.BeginAssemble ();
				}
			}
		}

		private void OnPartAssembleEnded (string partId)
		{
			if (floatingPart == null) {
				return;
			}

			Vector3 mouseWorld = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// A zero-length ray returns every collider at the drop point.
			RaycastHit2D[] hits = Physics2D.RaycastAll (mouseWorld, Vector2.zero);
			bool foundTarget = false;
			audioSource.clip = errorClip;
			Vector3 adsorbPosition = Vector3.zero;
			foreach (RaycastHit2D hit in hits) {
				// raycast for part model area
				Part part = hit.collider.gameObject.GetComponentInParent<Part> ();
				if (part != null && part.partId.Equals (partId)) {
					foundTarget = true;
					adsorbPosition = part.transform.position;
					part.SetAssembled ();
					if (StepCleared ()) {
						audioSource.clip = stepClear;
						currentStep++;
						// Half the time, when an interstitial is ready, StepEnded is raised from
						// the ad callback instead of at once.
						if (AdsManager.IsInstanceExists && AdsManager.instance.IsInterstitialAdReady() && UnityEngine.Random.Range(0, 2) == 0) {
							AdsManager.instance.ShowInterstitialAd((bool s) => {
								if (StepEnded != null) {
									StepEnded ();
								}
							});
						} else if (StepEnded != null) {
							StepEnded ();
						}
					} else {
						audioSource.clip = endClips [UnityEngine.Random.Range (0, endClips.Length)];
					}
					break;
				}
			}

			audioSource.Play ();
			// A hit flies the copy onto the part; a miss leaves it where it was dropped.
			floatingPart.SetAssembled (foundTarget, (foundTarget ? adsorbPosition : floatingPart.transform.position));
			floatingPart = null;
			targetPart.EndAssemble ();
			targetPart = null;
		}

		/// <summary>
		/// A step with no parts counts as cleared.
		/// </summary>
		private bool StepCleared ()
		{
			foreach (Part part in steps [currentStep].GetPartList ()) {
				if (!part.assembled) {
					return false;
				}
			}
			return true;
		}
	}
}

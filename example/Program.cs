// The Unity host's part, done for the stand-in engine: builds the scenes in code in place of scene
// files, then turns each line of standard input into a host event.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TeltaNix.Assemble2D.SceneManagement;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Tips;
using TeltaNix.UI;

namespace TeltaNix.Assemble2D.Example
{
	public static class Host
	{
		/// <summary>
		/// Reads an optional step index from the first argument. It then sends each line of
		/// standard input to Command until input ends. For example, running with argument 1 makes
		/// assembly step 1 need the purchase.
		/// </summary>
		public static void Main (string[] args)
		{
			Start (args.Length > 0 ? int.Parse (args [0]) : -1);
			for (string line; (line = Console.ReadLine ()) != null;) {
				Command (line);
			}
		}

		// iapStep: the step that needs the purchase, -1 for none.
		public static void Start (int iapStep)
		{
			// Reset clears objects, coroutines and the scene list, so Start can run again in one
			// process.
			Engine.Reset ();
			// Scenes get build indices in registration order: Menu 0, Assembly 1, Xbot-Dino 2.
			Engine.AddScene ("Menu", Menu);
			// The lambda captures iapStep, so each reload of Assembly uses the same value.
			Engine.AddScene ("Assembly", () => Assembly (iapStep));
			Engine.AddScene ("Xbot-Dino", AddCamera);
			// The managers are built first and kept, so every scene built later finds their
			// instances.
			Engine.Build (Managers);
			// Only marks scene 0 as pending. The Run below builds Menu at the end of its first
			// frame, after the managers have had Start.
			SceneManager.LoadScene (0);
			Engine.Run (0.1f);
		}

		// pointer X Y | send OBJECT METHOD [ARG] | wait SECONDS | show; a few frames run after each.
		public static void Command (string line)
		{
			// The padding makes w[1] to w[3] always exist, with "-" for a missing word. For
			// example, "send AssemblyEntry OnClick" gives w[3] == "-", so null is sent. An empty
			// line matches no branch, and only frames run.
			string[] w = (line + " - - -").Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (w [0] == "pointer") {
				// The position is in screen pixels; Camera.ScreenToWorldPoint maps it using the
				// fixed 800 by 600 screen.
				Input.mousePosition = new Vector3 (float.Parse (w [1]), float.Parse (w [2]), 0f);
			} else if (w [0] == "wait") {
				// Rounds to whole 1/60 s frames, at least one. For example, "wait 0.5" runs 30
				// frames.
				Engine.Run (float.Parse (w [1]));
			} else if (w [0] == "show") {
				Engine.Show ();
			} else if (w [0] == "send") {
				GameObject target = GameObject.Find (w [1]);
				if (target == null) {
					Console.WriteLine ("No active object " + w [1]);
				} else if (target.GetComponent<Button> ()?.interactable != false) {
					// The text argument is converted to the receiving method's parameter type. For
					// example, "send PartList OnSlotPointerDown 0" passes int 0.
					target.SendMessage (w [2], w [3] == "-" ? null : w [3]);
				}
			}
			// 0.05 s is 3 frames, which run after every command, "wait" included.
			Engine.Run (0.05f);
		}

		/// <summary>
		/// All managers sit on one object marked DontDestroyOnLoad, so scene loads never destroy
		/// them or their singleton instances.
		/// </summary>
		public static void Managers ()
		{
			GameObject g = New ("Managers");
			UnityEngine.Object.DontDestroyOnLoad (g);
			g.AddComponent<PlayerDataManager> ();
			g.AddComponent<LocalizationManager> ();
			g.AddComponent<AudioSource> ();
			// AudioPlayer's Awake looks up the AudioSource added just before it on the same
			// object.
			g.AddComponent<AudioPlayer> ().buttonClip = new AudioClip ("click");
			TipsManager tips = g.AddComponent<TipsManager> ();
			// The dialog panel is a child of the kept object, so it survives scene loads; it
			// starts hidden until ShowTips.
			tips.tipsPanel = New ("TipsPanel", g, false);
			tips.tipsText = New ("TipsText", tips.tipsPanel).AddComponent<Text> ();
			tips.confirmText = New ("ConfirmButton", tips.tipsPanel).AddComponent<Text> ();
			tips.cancelButton = New ("CancelButton", tips.tipsPanel);
			tips.cancelText = tips.cancelButton.AddComponent<Text> ();
			DALDANOManager manager = g.AddComponent<DALDANOManager> ();
			manager.likeUsURL = "https://store.example/apps/assemble2d";
			manager.likeUsPrefKey = "like_us";
			manager.likeUsTips = "like_us";
			manager.likeUsConfirm = "like_us_yes";
			manager.likeUsCancel = "like_us_no";
			// Assembly has no unlock key, so it is always open. Xbot-Dino opens once pref
			// assemble_xbot is 1, the key AssembleManager gets as assemblePrefKey.
			g.AddComponent<SceneLibrary> ().scenes = new [] {
				new SceneLoader { sceneName = "Assembly" },
				new SceneLoader { sceneName = "Xbot-Dino", unlockPrefKey = "assemble_xbot" }
			};
			g.AddComponent<AdsManager> ();
			g.AddComponent<StoreManager> ();
			g.AddComponent<ServicesManager> ();
		}

		/// <summary>
		/// Builds the menu: a camera, four canvases, one entry per scene, and a looping gear.
		/// </summary>
		public static void Menu ()
		{
			AddCamera ();
			MainUIController ui = New ("MainUI").AddComponent<MainUIController> ();
			ui.mainCanvas = Canvas<AnimatingCanvas> ("MainCanvas");
			ui.settingCanvas = Canvas<FadingCanvas> ("SettingCanvas");
			ui.listCanvas = Canvas<AnimatingCanvas> ("AssembleList");
			ui.gameCanvas = Canvas<AnimatingCanvas> ("GameList");
			ui.showAssembleList = true;
			// 1 is Assembly's build index from the registration order in Start.
			ui.assembleSceneId = 1;
			foreach (string scene in new [] { "Assembly", "Xbot-Dino" }) {
				// The Assembly entry goes under the assemble list canvas; Xbot-Dino goes under the
				// game list canvas.
				GameObject entry = New (scene + "Entry", (scene == "Assembly" ? ui.listCanvas : ui.gameCanvas).gameObject);
				entry.AddComponent<Button> ();
				entry.AddComponent<CanvasGroup> ();
				MenuItemController item = entry.AddComponent<MenuItemController> ();
				item.loadSceneName = scene;
				item.missionSelectClip = new AudioClip ("select");
				item.lockIcon = New (scene + "Lock", entry);
			}
			iTweenRotate gear = New ("Gear").AddComponent<iTweenRotate> ();
			gear.amount = new Vector3 (0f, 0f, 1f);
			gear.time = 4f;
			// Turns 1 unit about z every 4 seconds and repeats.
			gear.loopType = iTween.LoopType.loop;
		}

		/// <summary>
		/// Builds a two-step model with its manager, prefab, parts, dialogs and a three-slot part
		/// list.
		/// </summary>
		public static void Assembly (int iapStep)
		{
			AddCamera ();
			AssembleManager manager = New ("AssembleManager").AddComponent<AssembleManager> ();
			manager.gameObject.AddComponent<AudioSource> ();
			// The prefab has no parent and is inactive, so GameObject.Find skips it and its
			// components do not awake.
			GameObject prefab = New ("FloatingPart", null, false);
			prefab.AddComponent<SpriteRenderer> ();
			manager.floatingPartPrefab = prefab.AddComponent<FloatingPart> ();
			manager.assemblePrefKey = "assemble_xbot";
			manager.targetSceneName = "Xbot-Dino";
			manager.iapProduct = "unlock_xbot";
			manager.iapStep = iapStep;
			manager.beginClip = new AudioClip ("begin");
			manager.endClips = new [] { new AudioClip ("end1"), new AudioClip ("end2") };
			manager.errorClip = new AudioClip ("error");
			manager.stepClear = new AudioClip ("step-clear");
			manager.allDoneClip = new AudioClip ("all-done");
			manager.activeColor = Color.white;
			manager.inactiveColor = new Color (0.3f, 0.3f, 0.3f);
			manager.indicatorColor = new Color (0.5f, 1f, 0.5f);
			manager.waitAssembleColor = new Color (1f, 1f, 1f, 0.5f);
			// A part's step field indexes this array. Body and head belong to step 0, centred at x
			// = -2; legs belong to step 1, at x = 2.
			manager.steps = new [] { Step (-2f), Step (2f) };
			AddPart (manager, "body", 0, -2f, -1f);
			AddPart (manager, "head", 0, -2f, 1f);
			AddPart (manager, "legs", 1, 2f, 0f);

			AssembleUIController ui = New ("AssembleUI").AddComponent<AssembleUIController> ();
			ui.assembleCanvas = Canvas<AnimatingCanvas> ("AssembleCanvas");
			ui.bannerAds = New ("BannerAds");
			ui.leaveTips = "leave";
			ui.leaveConfirm = "leave_yes";
			ui.leaveCancel = "leave_no";
			ui.completeTips = "complete";
			ui.completeConfirm = "complete_yes";
			ui.completeCancel = "complete_no";
			ui.iapPromptText = "iap";
			ui.iapPromptConfirm = "iap_yes";
			ui.iapPromptCancel = "iap_no";
			PartListController list = New ("PartList", ui.assembleCanvas.gameObject).AddComponent<PartListController> ();
			// Three slots cover the largest step, which has two parts. PartListController shows
			// slot i only while i < the step's part count, so slot 2 stays hidden here.
			list.slots = new Image[3];
			for (int i = 0; i < list.slots.Length; i++) {
				list.slots [i] = New ("Slot" + i, list.gameObject, false).AddComponent<Image> ();
			}
		}

		static AssembleStep Step (float x)
		{
			// Moving the camera to z = -10 keeps it in front of the parts at z = 0.
			return new AssembleStep { cameraPosition = new Vector3 (x, 0f, -10f), cameraSize = 3f };
		}

		static void AddPart (AssembleManager manager, string id, int step, float x, float y)
		{
			Part part = New (id, manager.gameObject).AddComponent<Part> ();
			part.transform.position = new Vector3 (x, y, 0f);
			// The part shows sprite "id-place" in place; its inactive thumb child holds sprite
			// "id", which the part list copies into slots.
			part.gameObject.AddComponent<SpriteRenderer> ().sprite = new Sprite (id + "-place");
			part.gameObject.AddComponent<BoxCollider2D> ();
			part.partId = id;
			part.step = step;
			part.thumb = New (id + "-thumb", part.gameObject, false).AddComponent<SpriteRenderer> ();
			part.thumb.sprite = new Sprite (id);
		}

		static void AddCamera ()
		{
			// Every scene builds its own camera, because a scene load destroys each object that is
			// not kept.
			New ("MainCamera").AddComponent<Camera> ().transform.position = new Vector3 (0f, 0f, -10f);
		}

		/// <summary>
		/// The CanvasGroup is added before T because FadingCanvas reads it with GetComponent.
		/// </summary>
		static T Canvas<T> (string name) where T : FadingCanvas, new ()
		{
			GameObject g = New (name);
			g.AddComponent<CanvasGroup> ();
			return g.AddComponent<T> ();
		}

		/// <summary>
		/// A null parent leaves a root object. With active false, the object and all its children
		/// stay hidden.
		/// </summary>
		static GameObject New (string name, GameObject parent = null, bool active = true)
		{
			GameObject g = new GameObject (name);
			g.transform.SetParent (parent?.transform);
			g.SetActive (active);
			return g;
		}
	}
}

/*
 * Tests that drive the example game through text commands sent to Host (send a message to a named
 * object, wait some seconds, set the pointer) and then check scene objects, sprite colors, the
 * camera and the console output. The constructor points persistentDataPath at a new temporary
 * folder, redirects the console into log and starts the host, so each test begins with no saved
 * data. Because the console and the engine are shared by every test, parallel runs are turned off.
 * A test can call Host.Start again on the same folder to check that unlocks, purchases and prompts
 * already shown are kept after a restart.
 */
using System;
using System.IO;
using TeltaNix.Assemble2D;
using TeltaNix.Assemble2D.Example;
using TeltaNix.Bridge;
using TeltaNix.GameSave;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test drives the example's host, as a user does, on a fresh engine and data folder.
public class GameTests
{
	/// <summary>
	/// Finish hands one of these to Random.InitState just before completion: the tests expect seed
	/// 1 to ask the player for a rating and seed 0 to show the completion dialog.
	/// </summary>
	const int LikeUsSeed = 1, NoLikeUsSeed = 0;
	/// <summary>
	/// Everything the host writes to the console ends up here, and the tests check it by reading
	/// the whole text or, through Last, its final line.
	/// </summary>
	readonly StringWriter log = new ();

	public GameTests ()
	{
		Application.persistentDataPath = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ());
		Console.SetOut (log);
		Host.Start (-1);
	}

	/// <summary>
	/// TrimEnd drops the trailing newline, so the last element of the split is the last line that
	/// was written rather than an empty string.
	/// </summary>
	string Last => log.ToString ().TrimEnd ().Split ('\n') [^1];
	static void Do (params string[] lines) => Array.ForEach (lines, Host.Command);
	static bool Active (string name) => GameObject.Find (name) != null;
	static string Tips => GameObject.Find ("TipsText").GetComponent<Text> ().text;
	static Part Part (string id) => GameObject.Find (id).GetComponent<Part> ();
	static Color ColorOf (string id) => Part (id).GetComponent<SpriteRenderer> ().color;
	/// <summary>
	/// Opens the assemble list, picks the menu entry and waits long enough for the assembly scene
	/// to load after the entry's animation.
	/// </summary>
	static void Enter () => Do ("send MainUI ShowAssembleList", "wait 1", "send AssemblyEntry SelectMenu", "wait 3");
	/// <summary>
	/// Presses on a slot in the part list, moves the pointer to height y and releases it there. The
	/// height chooses the drop place: slot 0 at 200 and slot 1 at 400 clear the first step, and
	/// after that slot 0 at 300 places the legs.
	/// </summary>
	static void Drag (int slot, int y) => Do ("pointer 400 550", "send PartList OnSlotPointerDown " + slot, "pointer 400 " + y, "send PartList OnSlotPointerUp " + slot);

	static void ClearFirstStep ()
	{
		Enter ();
		Drag (0, 200);
		Drag (1, 400);
		Do ("wait 2");
	}

	static void Finish (int seed)
	{
		ClearFirstStep ();
		Drag (0, 300);
		// The seed is set after the last drag and before the wait in which the game finishes, so
		// the random draw made at completion sees a known state.
		UnityEngine.Random.InitState (seed);
		Do ("wait 3");
	}

	[Fact]
	public void MenuOpensAndClosesTheSettings ()
	{
		Assert.True (Active ("MainCanvas") && !Active ("SettingCanvas") && !Active ("AssembleList") && !Active ("GameList"));
		Do ("send MainUI ShowSetting", "wait 1");
		Assert.True (Active ("SettingCanvas") && !Active ("MainCanvas"));
		Assert.Equal ("[Sound] click", Last);
		Do ("send MainUI CloseSetting", "wait 1");
		Assert.True (Active ("MainCanvas") && !Active ("SettingCanvas"));
	}

	[Fact]
	public void ListsShowTheBannerWhileOpen ()
	{
		foreach (string list in new [] { "AssembleList", "GameList" }) {
			Do ("send MainUI Show" + list, "wait 1");
			Assert.True (Active (list) && !Active ("MainCanvas"));
			Assert.Equal ("[Ads] banner shown", Last);
			Do ("send MainUI Close" + list, "wait 1");
			Assert.True (Active ("MainCanvas") && !Active (list));
			Assert.Equal ("[Ads] banner hidden", Last);
		}
		// With this flag cleared, the same command leaves an AssembleManager in place after one
		// second, without going through the menu entry.
		MainUIController.instance.showAssembleList = false;
		Do ("send MainUI ShowAssembleList", "wait 1");
		Assert.True (AssembleManager.IsInstanceExists);
	}

	[Fact]
	public void MenuEntryShowsItsLockAndLoadsAfterItsAnimation ()
	{
		Do ("send MainUI ShowGameList", "wait 1");
		Assert.True (Active ("Xbot-DinoLock"));
		Do ("send MainUI CloseGameList", "wait 1", "send MainUI ShowAssembleList", "wait 1", "send AssemblyEntry SelectMenu");
		// Right after the entry is selected, its lock is gone and its button no longer responds,
		// while the manager only appears after the half-second wait.
		Assert.False (Active ("AssemblyLock") || GameObject.Find ("AssemblyEntry").GetComponent<Button> ().interactable);
		Assert.False (AssembleManager.IsInstanceExists);
		Do ("wait 0.5");
		Assert.True (AssembleManager.IsInstanceExists);
	}

	[Fact]
	public void RestoringPurchasesTurnsAdsOffOnlyWhenPaid ()
	{
		Do ("send MainUI RestorePurchase");
		Assert.False (PlayerDataManager.instance.noAds);
		StoreManager.instance.paid = true;
		Do ("send MainUI RestorePurchase");
		// A restart reads the saved data again, and no list has been opened before in this test,
		// so any banner line would have to come from the restored no-ads state being ignored.
		Host.Start (-1);
		Do ("send MainUI ShowGameList", "wait 1");
		Assert.DoesNotContain ("banner shown", log.ToString ());
	}

	[Fact]
	public void PrivacyPolicyOpensItsAddress ()
	{
		Do ("send MainUI ShowPrivacyPolicy");
		Assert.Equal ("[Browser] http://www.studio.example/games/privacy-policy", Last);
	}

	[Fact]
	public void XBotSceneLoads ()
	{
		Do ("send MainUI OpenXBotScene");
		Assert.False (MainUIController.IsInstanceExists || AssembleManager.IsInstanceExists);
		Assert.NotNull (Camera.main);
	}

	[Fact]
	public void FirstStepMovesTheCameraAndLogsItsEvent ()
	{
		Enter ();
		Assert.Equal (new Vector3 (-2, 0, -10), Camera.main.transform.position);
		Assert.Equal (3f, Camera.main.orthographicSize);
		Assert.Equal ("[Analytics] assemble_xbot step 0", Last);
		Assert.Equal (AssembleManager.instance.waitAssembleColor, ColorOf ("body"));
		Assert.Equal (AssembleManager.instance.inactiveColor, ColorOf ("legs"));
	}

	[Fact]
	public void DraggingAPartOntoItsPlaceAssemblesIt ()
	{
		Enter ();
		Do ("pointer 400 550", "send PartList OnSlotPointerDown 0");
		Assert.Equal (AssembleManager.instance.indicatorColor, ColorOf ("body"));
		Do ("pointer 400 200", "send PartList OnSlotPointerUp 0", "wait 1");
		Assert.True (Part ("body").assembled);
		Assert.Equal (AssembleManager.instance.activeColor, ColorOf ("body"));
		Assert.False (Active ("Slot0") || Active ("FloatingPart(Clone)"));
	}

	[Fact]
	public void AWrongDropLeavesThePartWaiting ()
	{
		Enter ();
		Drag (0, 400);
		Assert.Equal ("[Sound] error", Last);
		Assert.False (Part ("body").assembled);
		Assert.Equal (AssembleManager.instance.waitAssembleColor, ColorOf ("body"));
		Assert.True (Active ("Slot0"));
	}

	[Fact]
	public void AClearedStepMovesOnToTheNext ()
	{
		ClearFirstStep ();
		Assert.Contains ("[Sound] step-clear", log.ToString ());
		Assert.Equal (new Vector3 (2, 0, -10), Camera.main.transform.position);
		Assert.Equal ("[Analytics] assemble_xbot step 1", Last);
		Assert.Equal ("legs", GameObject.Find ("Slot0").GetComponent<Image> ().sprite.name);
		Assert.False (Active ("Slot1"));
	}

	[Fact]
	public void FinishingZoomsOutOffersTheTargetSceneAndUnlocksItForGood ()
	{
		Finish (NoLikeUsSeed);
		Assert.Equal (new Vector3 (0, 0, -10), Camera.main.transform.position);
		Assert.Equal (5f, Camera.main.orthographicSize);
		Assert.Equal ("Robot complete! Play with it?", Tips);
		// The interstitial is only logged when it is marked as loaded, so it is set by hand before
		// Confirm.
		AdsManager.instance.interstitialLoaded = true;
		Do ("send Managers Confirm");
		Assert.Contains ("[Ads] interstitial", log.ToString ());
		Assert.False (AssembleManager.IsInstanceExists || MainUIController.IsInstanceExists);
		// The restart on the same data folder checks that the Xbot lock stays removed once
		// assembly is finished.
		Host.Start (-1);
		Do ("send MainUI ShowGameList", "wait 1");
		Assert.False (Active ("Xbot-DinoLock"));
	}

	[Fact]
	public void LikeUsIsAskedOnceInPlaceOfTheCompletionDialog ()
	{
		Finish (LikeUsSeed);
		Assert.Equal ("Like this game? Rate it!", Tips);
		Do ("send Managers Confirm");
		Assert.Equal ("[Browser] https://store.example/apps/assemble2d", Last);
		Host.Start (-1);
		// The same seed after a restart gives the completion dialog this time, so the rating
		// prompt is saved as already asked.
		Finish (LikeUsSeed);
		Assert.Equal ("Robot complete! Play with it?", Tips);
	}

	[Fact]
	public void TheGatedStepStaysLockedWhileUnpaid ()
	{
		// Tests that expect the unlock prompt start the host with 1 instead of -1.
		Host.Start (1);
		ClearFirstStep ();
		Assert.Equal ("Unlock the last step?", Tips);
		Do ("send Managers Confirm");
		Assert.Equal ("[Store] buy unlock_xbot: unpaid", Last);
		// While the step is locked, pressing a slot opens the tips panel instead of creating a
		// floating part, and releasing over the legs' place does not assemble them.
		Do ("pointer 400 550", "send PartList OnSlotPointerDown 0");
		Assert.True (Active ("TipsPanel") && !Active ("FloatingPart(Clone)"));
		Do ("send Managers Cancel", "pointer 400 300", "send PartList OnSlotPointerUp 0");
		Assert.False (Part ("legs").assembled);
	}

	[Fact]
	public void TheGateOpensForAPurchaseMadeNowOrSavedEarlier ()
	{
		Host.Start (1);
		StoreManager.instance.paid = true;
		ClearFirstStep ();
		Do ("send Managers Confirm");
		Drag (0, 300);
		Assert.True (Part ("legs").assembled);

		// Second case: no purchase in this session, only the saved pref set to 1, and no unlock
		// prompt appears after the restart.
		PlayerDataManager.instance.GetUserPref ("unlock_xbot", 0f).value = 1f;
		PlayerDataManager.instance.SaveData ();
		Host.Start (1);
		ClearFirstStep ();
		Assert.False (Active ("TipsPanel"));
		Drag (0, 300);
		Assert.True (Part ("legs").assembled);
	}

	[Fact]
	public void LeavingAsksFirstUnlessTheAssemblyIsDone ()
	{
		Enter ();
		Do ("send AssembleUI LeaveAssemble");
		Assert.Equal ("Leave? This robot starts over.", Tips);
		Do ("send Managers Cancel", "wait 0.1");
		Assert.True (AssembleManager.IsInstanceExists);
		Do ("send AssembleUI LeaveAssemble", "send Managers Confirm", "wait 0.1");
		Assert.True (MainUIController.IsInstanceExists);

		Finish (NoLikeUsSeed);
		// Cancel first closes the completion dialog; leaving a finished assembly then returns to
		// the menu without asking.
		Do ("send Managers Cancel", "send AssembleUI LeaveAssemble", "wait 0.1");
		Assert.True (MainUIController.IsInstanceExists && !Active ("TipsPanel"));
	}

	[Fact]
	public void AMissingTextKeyShowsTheKey ()
	{
		Enter ();
		// leaveTips holds a text key, and this one has no entry, so the panel is expected to show
		// the key itself.
		GameObject.Find ("AssembleUI").GetComponent<AssembleUIController> ().leaveTips = "no_such_key";
		Do ("send AssembleUI LeaveAssemble");
		Assert.Equal ("no_such_key", Tips);
	}

	[Fact]
	public void TheDecorationSpins ()
	{
		Transform gear = GameObject.Find ("Gear").transform;
		float start = gear.localRotation.z;
		Do ("wait 1");
		// About a quarter turn per second, with a margin for frame timing; after five seconds in
		// all the value is above 360, so the spin keeps adding up instead of wrapping back.
		Assert.InRange (gear.localRotation.z - start, 85f, 95f);
		Do ("wait 4");
		Assert.True (gear.localRotation.z > 360f);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Assemble2D
{
	/// <summary>
	/// The parts list of the current step: slot i shows part i; a slot's pointer-down and pointer-up
	/// begin and end that part's drag.
	/// </summary>
	public class PartListController : MonoBehaviour
	{
		public static event Action<string> PartAssembleBegan;
		public static event Action<string> PartAssembleEnded;

		public Image[] slots;

		private List<Part> parts = new List<Part> ();

		private void Start ()
		{
			AssembleManager.PrepareStepEnded += OnPrepareStepEnded;
		}

		private void OnDestroy ()
		{
			AssembleManager.PrepareStepEnded -= OnPrepareStepEnded;
		}

		private void OnPrepareStepEnded ()
		{
			parts = AssembleManager.instance.GetPartList ();
			for (int i = 0; i < slots.Length; i++) {
				if (i < parts.Count) {
					slots [i].sprite = parts [i].thumb.sprite;
				}
				slots [i].gameObject.SetActive (i < parts.Count && !parts [i].assembled);
			}
		}

		public void OnSlotPointerDown (int index)
		{
			if (PartAssembleBegan != null) {
				PartAssembleBegan (parts [index].partId);
			}
		}

		public void OnSlotPointerUp (int index)
		{
			if (PartAssembleEnded != null) {
				PartAssembleEnded (parts [index].partId);
			}
			slots [index].gameObject.SetActive (!parts [index].assembled);
		}
	}
}

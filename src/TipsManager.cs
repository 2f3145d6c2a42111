/*
 * Shows one dialog at a time and reports the answer. ShowTips fills the texts from a TipsConfig,
 * shows or hides the cancel button, shows the panel and keeps the callback. Confirm and Cancel
 * hide the panel and call that callback once, with true or false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;

namespace TeltaNix.Tips
{
	public class TipsConfig
	{
		public string tips;
		public string confirmText;
		public string cancelText;
		public bool showCancelButton;
	}

	/// <summary>
	/// The dialog panel: shows a TipsConfig, and its confirm and cancel buttons hide it and call back.
	/// </summary>
	public class TipsManager : Singleton<TipsManager>
	{
		public GameObject tipsPanel;
		public Text tipsText;
		public Text confirmText;
		public Text cancelText;
		public GameObject cancelButton;

		private Action<bool> callback;

		public void ShowTips (TipsConfig config, Action<bool> callback)
		{
			tipsText.text = config.tips;
			confirmText.text = config.confirmText;
			cancelText.text = config.cancelText;
			cancelButton.SetActive (config.showCancelButton);
			tipsPanel.SetActive (true);
			// A ShowTips while the dialog is open replaces the earlier callback, which then never
			// runs.
			this.callback = callback;
		}

		public void Confirm ()
		{
			Close (true);
		}

		public void Cancel ()
		{
			Close (false);
		}

		private void Close (bool success)
		{
			tipsPanel.SetActive (false);
			// The callback is cleared before it is called. A callback that opens a new dialog
			// keeps the new callback, and a repeated Confirm calls nothing.
			Action<bool> done = callback;
			callback = null;
			if (done != null) {
				done (success);
			}
		}
	}
}

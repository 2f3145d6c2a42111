using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Localization
{
	/// <summary>
	/// The texts of the game by key, read from key=text lines in a StreamingAssets file.
	/// </summary>
	public class LocalizationManager : Singleton<LocalizationManager>
	{
		public string fileName = "localization.txt";

		private Dictionary<string, string> table;

		private void Start ()
		{
			Dictionary<string, string> read = new Dictionary<string, string> ();
			foreach (string line in File.ReadAllLines (Path.Combine (Application.streamingAssetsPath, fileName))) {
				int split = line.IndexOf ('=');
				if (split > 0) {
					read [line.Substring (0, split)] = line.Substring (split + 1);
				}
			}
			table = read;
		}

		public bool IsReady ()
		{
			return table != null;
		}

		// A key the table lacks is shown as it is.
		public string GetLocalizedValue (string key)
		{
			string value;
			return table != null && table.TryGetValue (key, out value) ? value : key;
		}
	}
}

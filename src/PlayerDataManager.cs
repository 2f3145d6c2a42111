using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.GameSave
{
	/// <summary>
	/// A saved value; callers change it in place and the next SaveData writes it.
	/// </summary>
	public class UserPref
	{
		public string key;
		public float value;
	}

	/// <summary>
	/// The player's prefs and no-ads flag, in one text file: the flag on the first line, then a
	/// key=value line for each pref.
	/// </summary>
	public class PlayerDataManager : Singleton<PlayerDataManager>
	{
		public bool noAds {
			get;
			private set;
		}

		private Dictionary<string, UserPref> prefs = new Dictionary<string, UserPref> ();

		private string FilePath {
			get {
				return Path.Combine (Application.persistentDataPath, "player.txt");
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			if (File.Exists (FilePath)) {
				string[] lines = File.ReadAllLines (FilePath);
				noAds = bool.Parse (lines [0]);
				for (int i = 1; i < lines.Length; i++) {
					int split = lines [i].LastIndexOf ('=');
					GetUserPref (lines [i].Substring (0, split), 0f).value = float.Parse (lines [i].Substring (split + 1), CultureInfo.InvariantCulture);
				}
			}
		}

		public UserPref GetUserPref (string key, float defaultValue)
		{
			UserPref pref;
			if (!prefs.TryGetValue (key, out pref)) {
				pref = new UserPref { key = key, value = defaultValue };
				prefs.Add (key, pref);
			}
			return pref;
		}

		public void SetNoAds (bool noAds)
		{
			this.noAds = noAds;
		}

		public void SaveData ()
		{
			List<string> lines = new List<string> { noAds.ToString () };
			foreach (UserPref pref in prefs.Values) {
				lines.Add (pref.key + "=" + pref.value.ToString (CultureInfo.InvariantCulture));
			}
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllLines (FilePath, lines);
		}
	}
}

using System;
using TeltaNix.GameSave;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.Assemble2D.SceneManagement
{
	/// <summary>
	/// A scene that a menu entry opens, unlocked once the pref unlockPrefKey is 1; no key means
	/// always open.
	/// </summary>
	[Serializable]
	public class SceneLoader
	{
		public string sceneName;
		public string unlockPrefKey;

		public bool IsActive ()
		{
			return string.IsNullOrEmpty (unlockPrefKey)
				|| (PlayerDataManager.IsInstanceExists && PlayerDataManager.instance.GetUserPref (unlockPrefKey, 0f).value == 1);
		}

		public void LoadScene ()
		{
			if (DALDANOManager.IsInstanceExists) {
				DALDANOManager.instance.LoadScene (sceneName, false, false);
			}
		}
	}

	public class SceneLibrary : Singleton<SceneLibrary>
	{
		public SceneLoader[] scenes;

		public SceneLoader GetScene (string sceneName)
		{
			return Array.Find (scenes, scene => scene.sceneName == sceneName);
		}
	}
}

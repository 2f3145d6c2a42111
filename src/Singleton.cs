using UnityEngine;

namespace TeltaNix.Utils
{
	/// <summary>
	/// Base of the managers: the last object of type T to awake is the instance.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		public static T instance {
			get;
			private set;
		}

		// A destroyed instance compares equal to null.
		public static bool IsInstanceExists {
			get {
				return instance != null;
			}
		}

		protected virtual void Awake ()
		{
			instance = (T)this;
		}
	}
}

// A stand-in for the analytics service and the system browser: events are printed, addresses go to
// Application.OpenURL.
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
	public class ServicesManager : Singleton<ServicesManager>
	{
		public void LogEvent (string category, string action, string label) => Debug.Log ($"[Analytics] {category} {action} {label}");
		public void OpenURL (string url) => Application.OpenURL (url);
	}
}

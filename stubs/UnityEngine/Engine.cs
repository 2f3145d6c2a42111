// A stand-in for the Unity engine: objects, components, messages, coroutines, scenes, and the frame
// loop that the host drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive (Object o) => o is not null && !o.destroyed;
		public static bool operator == (Object a, Object b) => !(Alive (a) || Alive (b)) || ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);

		/// <summary>
		/// Destroys at once, children and components included; Unity's Object.Destroy waits until
		/// the end of the current frame.
		/// </summary>
		public static void Destroy (Object o)
		{
			if (o == null) return;
			if (o is GameObject g) {
				foreach (var t in g.transform.children.ToList ()) Destroy (t.gameObject);
				foreach (var c in g.components.ToList ()) Destroy (c);
				g.transform.parent?.children.Remove (g.transform);
				Engine.objects.Remove (g);
			} else if (o is Component c) {
				if (c.live) { c.live = false; c.Send ("OnDisable"); }
				if (c.awoken) c.Send ("OnDestroy");
				c.gameObject.components.Remove (c);
				Engine.routines.RemoveAll (r => r.owner == c);
			}
			o.destroyed = true;
		}

		public static void DontDestroyOnLoad (GameObject o) => o.kept = true;

		/// <summary>
		/// Copies only the original object's own components, not its children, and the clone starts
		/// active even if the original is inactive. Unity's Instantiate copies the whole hierarchy
		/// and its active state.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Component
		{
			var from = original.gameObject.components;
			GameObject g = null;
			Engine.Build (() => {
				g = new GameObject (original.name + "(Clone)");
				foreach (var c in from.Skip (1)) {
					var k = g.Add ((Component)c.MemberwiseClone ());
					k.awoken = k.live = k.started = false;
				}
				g.transform.position = position;
				g.transform.localRotation = rotation;
			});
			return (T)g.components [from.IndexOf (original)];
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new ();
		internal bool active = true, kept;
		public Transform transform { get; }

		public GameObject (string name)
		{
			this.name = name;
			Engine.objects.Add (this);
			transform = AddComponent<Transform> ();
		}

		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		internal GameObject root => transform.parent is null ? this : transform.parent.gameObject.root;
		internal IEnumerable<GameObject> Tree () => transform.children.SelectMany (t => t.gameObject.Tree ()).Prepend (this);

		public void SetActive (bool value)
		{
			active = value;
			Engine.Refresh (this);
		}

		public T AddComponent<T> () where T : Component, new () => (T)Add (new T ());

		internal Component Add (Component c)
		{
			c.gameObject = this;
			c.name = name;
			components.Add (c);
			Engine.Refresh (this);
			return c;
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();
		public T GetComponentInParent<T> () where T : class => GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : class =>
			Tree ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();

		public void SendMessage (string method, object value = null)
		{
			bool received = false;
			foreach (var c in components.ToList ()) received |= c.Send (method, value);
			if (!received) Debug.LogError ("SendMessage " + method + " has no receiver on " + name);
		}

		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		internal bool awoken, live, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		internal virtual string Shows => "";

		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : class => gameObject.GetComponentsInChildren<T> (includeInactive);

		// Calls the method of that name, private or inherited; an IEnumerator it returns runs as a coroutine.
		internal bool Send (string method, object value = null)
		{
			var m = Engine.Find (GetType (), method);
			if (m == null) return false;
			var p = m.GetParameters ();
			var args = p.Length == 0 ? null : new [] { p [0].ParameterType == typeof (object) ? value : Convert.ChangeType (value, p [0].ParameterType) };
			if (m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) ((MonoBehaviour)this).StartCoroutine (e);
			return true;
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (IEnumerator routine)
		{
			var r = new Engine.Routine (this, routine);
			Engine.routines.Add (r);
			Engine.Step (r);
		}
	}

	public class Transform : Component
	{
		public Vector3 position, localScale = Vector3.one;
		public Quaternion localRotation;
		public Transform parent { get; private set; }
		internal List<Transform> children = new ();

		public void SetParent (Transform value)
		{
			parent?.children.Remove (this);
			parent = value;
			value?.children.Add (this);
			Engine.Refresh (gameObject);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame is a fixed 1/60 s here; Unity's deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime => 1 / 60f;
	}

	public record WaitForSeconds (float seconds);
	/// <summary>
	/// Step treats any yield other than WaitForSeconds as one frame, so this resumes in the next
	/// frame. Unity resumes it at the end of the current frame.
	/// </summary>
	public class WaitForEndOfFrame { }

	/// <summary>
	/// Not a Unity API: what the host calls to register and build scenes, run frames and print the screen.
	/// </summary>
	public static class Engine
	{
		internal record Routine (MonoBehaviour owner, IEnumerator routine) { public float at; }
		internal static List<GameObject> objects = new ();
		internal static List<Routine> routines = new ();
		internal static List<(string name, Action build)> scenes = new ();
		internal static int? pending;
		static bool building;

		public static void AddScene (string name, Action build) => scenes.Add ((name, build));

		// Awake and OnEnable wait until the builder has set every field.
		public static void Build (Action build)
		{
			bool outer = !building;
			building = true;
			build ();
			if (!outer) return;
			building = false;
			foreach (var g in objects.ToList ()) Refresh (g);
		}

		public static void Run (float seconds)
		{
			for (int i = Math.Max (1, (int)Math.Round (seconds / Time.deltaTime)); i > 0; i--) {
				Time.time += Time.deltaTime;
				foreach (var c in Live ().Where (c => !c.started)) if (c.live) { c.started = true; c.Send ("Start"); }
				foreach (var c in Live ()) if (c.live) c.Send ("Update");
				foreach (var r in routines.ToList ()) if (routines.Contains (r) && r.at <= Time.time + 1e-3f) Step (r);
				if (pending is int scene) {
					pending = null;
					foreach (var g in objects.ToList ()) if (!g.root.kept) Object.Destroy (g);
					Build (scenes [scene].build);
				}
			}
		}

		public static void Reset ()
		{
			foreach (var g in objects.ToList ()) Object.Destroy (g);
			routines.Clear ();
			scenes.Clear ();
			pending = null;
			Time.time = 0;
			Input.mousePosition = default;
		}

		// The stand-in renderer: every active object with what it shows.
		public static void Show ()
		{
			foreach (var g in objects.Where (g => g.activeInHierarchy)) Console.WriteLine (g.name + string.Concat (g.components.Select (c => c.Shows)));
		}

		internal static List<Component> Live () => objects.SelectMany (g => g.components).Where (c => c.live).ToList ();

		internal static MethodInfo Find (Type t, string name) => t == null ? null :
			t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault (m => m.Name == name) ?? Find (t.BaseType, name);

		internal static void Refresh (GameObject g)
		{
			if (building || g.destroyed) return;
			bool on = g.activeInHierarchy;
			foreach (var c in g.components.ToList ()) if (c.live != on) {
				c.live = on;
				if (on && !c.awoken) { c.awoken = true; c.Send ("Awake"); }
				if (!on) routines.RemoveAll (r => r.owner == c);
				c.Send (on ? "OnEnable" : "OnDisable");
			}
			foreach (var t in g.transform.children.ToList ()) Refresh (t.gameObject);
		}

		internal static void Step (Routine r)
		{
			if (!r.routine.MoveNext ()) routines.Remove (r);
			else r.at = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene (int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

		public static void LoadScene (string sceneName)
		{
			int i = Engine.scenes.FindIndex (s => s.name == sceneName);
			if (i < 0) Debug.LogError ("Scene '" + sceneName + "' is not in the build");
			else LoadScene (i);
		}
	}
}

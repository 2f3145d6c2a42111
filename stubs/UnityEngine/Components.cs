// A stand-in for the Unity engine: value types, static services, and the built-in components
// (camera, sprites, sound, 2D colliders, canvas groups and UI), each printing what it shows or plays.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public record struct Vector2 (float x, float y)
	{
		public static Vector2 zero => default;
		public static implicit operator Vector2 (Vector3 v) => new (v.x, v.y);
	}

	public record struct Vector3 (float x, float y, float z)
	{
		public static Vector3 zero => default;
		public static Vector3 one => new (1, 1, 1);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator * (Vector3 a, float k) => new (a.x * k, a.y * k, a.z * k);
		public override string ToString () => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	// Holds Euler angles in degrees.
	public record struct Quaternion (float x, float y, float z)
	{
		public static Quaternion identity => default;
	}

	public record struct Color (float r, float g, float b, float a = 1)
	{
		public static Color white => new (1, 1, 1);
		public override string ToString () => $"rgba({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
	}

	public static class Mathf { public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0f, 1f); }

	public static class Random
	{
		static System.Random random = new ();
		public static void InitState (int seed) => random = new System.Random (seed);
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogError (object message) => Console.WriteLine ("Error: " + message);
	}

	public static class Input { public static Vector3 mousePosition; }

	/// <summary>
	/// Fixed at 800 by 600 here, while Unity's Screen.width and height report the actual window.
	/// </summary>
	public static class Screen { public const int width = 800, height = 600; }

	public static class Application
	{
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".assemble2d");
		public static string streamingAssetsPath => Path.Combine (AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>
		/// Only prints the address; Unity's Application.OpenURL opens it.
		/// </summary>
		public static void OpenURL (string url) => Debug.Log ("[Browser] " + url);
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute (string header) { } }
	public class RequireComponent : Attribute { public RequireComponent (Type type) { } }

	public class Camera : Component
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Takes the first live camera whatever its tag; Unity's Camera.main needs the MainCamera
		/// tag.
		/// </summary>
		public static Camera main => Engine.Live ().OfType<Camera> ().FirstOrDefault ();
		internal override string Shows => $" camera at {transform.position} size {orthographicSize:0.##}";

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			float unit = Screen.height / (2 * orthographicSize);
			var c = transform.position;
			return new Vector3 (c.x + (p.x - Screen.width / 2f) / unit, c.y + (p.y - Screen.height / 2f) / unit, c.z);
		}
	}

	public class Sprite : Object { public Sprite (string name) => this.name = name; }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		internal override string Shows => $" sprite {sprite?.name} {color}";
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		internal override string Shows => $" alpha {alpha:0.##}";
	}

	// The sound device: each clip played is printed.
	public class AudioClip : Object { public AudioClip (string name) => this.name = name; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play () => Debug.Log ("[Sound] " + clip?.name);
		/// <summary>
		/// Prints the clip name and ignores volume; Unity plays the sound.
		/// </summary>
		public void PlayOneShot (AudioClip clip, float volume) => Debug.Log ("[Sound] " + clip?.name);
	}

	public class BoxCollider2D : Component
	{
		public Vector2 size = new (1, 1);

		internal bool Holds (Vector2 p)
		{
			Vector3 c = transform.position, s = transform.localScale;
			return Math.Abs (p.x - c.x) <= size.x * s.x / 2 && Math.Abs (p.y - c.y) <= size.y * s.y / 2;
		}
	}

	public record struct RaycastHit2D (BoxCollider2D collider);

	public static class Physics2D
	{
		// Only a zero direction is cast: every active collider that holds the point is hit.
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction) =>
			Engine.Live ().OfType<BoxCollider2D> ().Where (b => b.Holds (origin)).Select (b => new RaycastHit2D (b)).ToArray ();
	}
}

namespace UnityEngine.UI
{
	public class Button : Component { public bool interactable = true; }

	public class Text : Component
	{
		public string text;
		internal override string Shows => $" text \"{text}\"";
	}

	public class Image : Component
	{
		public Sprite sprite;
		internal override string Shows => " sprite " + sprite?.name;
	}
}

// A small working stand-in for the iTween tween library: each tween is a component on the tweened
// object that runs every frame, linear whatever the ease, and removes itself when it ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only linear is defined here, so none of iTween's other ease names exist in this stub.
	/// </summary>
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	private Hashtable args;
	private string kind;
	private Vector3 from, to;
	private float elapsed;

	public static Hashtable Hash (params object[] args)
	{
		var hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2) hash [args [i]] = args [i + 1];
		return hash;
	}

	public static void MoveTo (GameObject target, Hashtable args) => Launch (target, args, "position");
	public static void MoveTo (GameObject target, Vector3 position, float time) => MoveTo (target, Hash ("position", position, "time", time));
	public static void ScaleTo (GameObject target, Hashtable args) => Launch (target, args, "scale");
	public static void ScaleTo (GameObject target, Vector3 scale, float time) => ScaleTo (target, Hash ("scale", scale, "time", time));
	public static void ValueTo (GameObject target, Hashtable args) => Launch (target, args, "value");
	public static void RotateBy (GameObject target, Hashtable args) => Launch (target, args, "amount");

	static void Launch (GameObject target, Hashtable args, string kind)
	{
		var tween = target.AddComponent<iTween> ();
		tween.args = args;
		tween.kind = kind;
		tween.Begin ();
	}

	float Get (string key, float fallback) => args [key] == null ? fallback : Convert.ToSingle (args [key]);

	void Begin ()
	{
		var r = transform.localRotation;
		from = kind == "position" ? transform.position : kind == "scale" ? transform.localScale : kind == "amount" ? new Vector3 (r.x, r.y, r.z) : new Vector3 (Get ("from", 0), 0, 0);
		to = kind == "value" ? new Vector3 (Get ("to", 0), 0, 0) : kind == "amount" ? from + (Vector3)args [kind] * 360 : (Vector3)args [kind];
	}

	private void Update ()
	{
		elapsed += Time.deltaTime;
		float delay = Get ("delay", 0), t = Math.Min (1, (elapsed - delay) / Get ("time", 1));
		if (t < 0) return;
		var v = from + (to - from) * t;
		if (kind == "position") transform.position = v;
		else if (kind == "scale") transform.localScale = v;
		else if (kind == "amount") transform.localRotation = new Quaternion (v.x, v.y, v.z);
		else if (args ["onupdate"] is string update) gameObject.SendMessage (update, v.x);
		if (t < 1) return;
		var loop = args ["looptype"] is LoopType l ? l : LoopType.none;
		elapsed = delay;
		if (loop == LoopType.pingPong) (from, to) = (to, from);
		else if (loop == LoopType.loop && kind == "amount") Begin ();
		else if (loop == LoopType.none) {
			Destroy (this);
			if (args ["oncomplete"] is string complete) ((args ["oncompletetarget"] as GameObject) ?? gameObject).SendMessage (complete);
		}
	}
}

// Stands in for iTween, the third-party tweening script: a small replacement written from its callers.
// Only what they use: ScaleTo, MoveTo, MoveAdd over game time, "linear" or "easeInOutQuad" easing.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	enum Kind { Scale, Move, Add }
	static readonly string[] axes = { "x", "y", "z" };

	Kind kind;
	bool local, quad, started;
	bool[] mask = new bool[3];
	Vector3 value, from, to;
	float time, delay, elapsed;

	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ScaleTo (GameObject target, Vector3 scale, float time) {
		Launch(target, Kind.Scale, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
	}

	// The target is a local position (TutorialMessage computes it from localPosition).
	public static void MoveTo (GameObject target, Vector3 position, float time) {
		Launch(target, Kind.Move, Hash("x", position.x, "y", position.y, "z", position.z, "time", time, "islocal", true));
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	public static void MoveAdd (GameObject target, Hashtable args) { Launch(target, Kind.Add, args); }

	static void Launch (GameObject target, Kind kind, Hashtable h) {
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.time = h.Contains("time") ? Convert.ToSingle(h["time"]) : 1f;
		tw.delay = h.Contains("delay") ? Convert.ToSingle(h["delay"]) : 0f;
		tw.local = h.Contains("islocal") && Convert.ToBoolean(h["islocal"]);
		tw.quad = Convert.ToString(h["easeType"]) == "easeInOutQuad";
		for (int i = 0; i < 3; i++) {
			tw.mask[i] = h.Contains(axes[i]);
			if (tw.mask[i]) tw.value[i] = Convert.ToSingle(h[axes[i]]);
		}
	}

	Vector3 Current {
		get { return kind == Kind.Scale ? transform.localScale : local ? transform.localPosition : transform.position; }
		set {
			if (kind == Kind.Scale) transform.localScale = value;
			else if (local) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update () {
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) {
			// The start values are taken when the tween begins, after its delay.
			started = true;
			from = to = Current;
			for (int i = 0; i < 3; i++) if (mask[i]) to[i] = kind == Kind.Add ? from[i] + value[i] : value[i];
		}
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		if (t >= 1f) {
			Current = to;
			Destroy(this);
			return;
		}
		if (quad) t = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		Current = from + (to - from) * t;
	}
}

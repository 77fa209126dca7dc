// Part of the stand-in for the Unity engine (stubs/UnityEngine): colliders and the trigger system (oriented boxes, OnTriggerEnter only; no rigidbodies, no forces).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
	}

	// Takes no part in the trigger system.
	public class MeshCollider : Collider { }

	internal static class TriggerSystem
	{
		struct Box
		{
			public BoxCollider c;
			public Vector3 center;
			public Vector3[] axes;
			public float[] half;
		}

		// Pairs that overlapped at the last Step.
		static List<KeyValuePair<BoxCollider, BoxCollider>> touching = new List<KeyValuePair<BoxCollider, BoxCollider>>();

		internal static void Reset() { touching.Clear(); }

		// Once a frame: OnTriggerEnter to both sides of each pair (different roots) that begins to overlap.
		internal static void Step()
		{
			List<Box> boxes = new List<Box>();
			foreach (Object o in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				BoxCollider c = (BoxCollider)o;
				if (!c.enabled) continue;
				Transform t = c.transform;
				Quaternion q = t.rotation;
				Vector3 s = t.lossyScale;
				boxes.Add(new Box {
					c = c,
					center = t.TransformPoint(c.center),
					axes = new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward },
					half = new float[] { Math.Abs(c.size.x * s.x) * 0.5f, Math.Abs(c.size.y * s.y) * 0.5f, Math.Abs(c.size.z * s.z) * 0.5f }
				});
			}
			List<KeyValuePair<BoxCollider, BoxCollider>> now = new List<KeyValuePair<BoxCollider, BoxCollider>>();
			List<KeyValuePair<BoxCollider, BoxCollider>> entered = new List<KeyValuePair<BoxCollider, BoxCollider>>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Box a = boxes[i], b = boxes[j];
					if (a.c.transform.root == b.c.transform.root || !Overlap(a, b)) continue;
					KeyValuePair<BoxCollider, BoxCollider> p = new KeyValuePair<BoxCollider, BoxCollider>(a.c, b.c);
					now.Add(p);
					if (!WasTouching(a.c, b.c)) entered.Add(p);
				}
			touching = now;
			foreach (KeyValuePair<BoxCollider, BoxCollider> p in entered)
			{
				// A receiver may have disabled or destroyed one of them meanwhile.
				if (Live(p.Key) && Live(p.Value)) p.Key.gameObject.SendMessage("OnTriggerEnter", p.Value);
				if (Live(p.Key) && Live(p.Value)) p.Value.gameObject.SendMessage("OnTriggerEnter", p.Key);
			}
		}

		static bool Live(BoxCollider c) { return c != null && c.enabled; }

		static bool WasTouching(BoxCollider a, BoxCollider b)
		{
			foreach (KeyValuePair<BoxCollider, BoxCollider> p in touching)
				if ((ReferenceEquals(p.Key, a) && ReferenceEquals(p.Value, b)) || (ReferenceEquals(p.Key, b) && ReferenceEquals(p.Value, a))) return true;
			return false;
		}

		// Separating axis test over the 3 + 3 face axes and the 9 edge cross products; touching counts.
		static bool Overlap(Box a, Box b)
		{
			Vector3 d = b.center - a.center;
			for (int i = 0; i < 3; i++)
			{
				if (Separates(a.axes[i], d, a, b) || Separates(b.axes[i], d, a, b)) return false;
				for (int j = 0; j < 3; j++)
				{
					Vector3 l = Vector3.Cross(a.axes[i], b.axes[j]);
					if (l.sqrMagnitude > 1e-6f && Separates(l, d, a, b)) return false;
				}
			}
			return true;
		}

		static bool Separates(Vector3 l, Vector3 d, Box a, Box b)
		{
			float ra = 0f, rb = 0f;
			for (int k = 0; k < 3; k++)
			{
				ra += a.half[k] * Math.Abs(Vector3.Dot(a.axes[k], l));
				rb += b.half[k] * Math.Abs(Vector3.Dot(b.axes[k], l));
			}
			return Math.Abs(Vector3.Dot(d, l)) > ra + rb;
		}
	}
}

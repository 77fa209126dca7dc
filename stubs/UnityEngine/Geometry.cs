// Part of the stand-in for the Unity engine (stubs/UnityEngine): Rect, Plane, Bounds and GeometryUtility (view frustum tests).
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(normal, p) + distance; }
	}

	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } }
		public Vector3 extents { get { return m_Extents; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
			m_Center = (lo + hi) * 0.5f;
			m_Extents = (hi - lo) * 0.5f;
		}
	}

	public static class GeometryUtility
	{
		// Left, right, down, up, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position;
			Quaternion q = t.rotation;
			Vector3 f = q * Vector3.forward, u = q * Vector3.up, r = q * Vector3.right;
			float tv = (float)Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			// The planes are always perspective, built from fieldOfView and camera.aspect, which
			// this stub takes from the screen size. Unity builds them from the camera's projection
			// matrix, so orthographic cameras work there too.
			float th = tv * camera.aspect;
			return new Plane[] {
				new Plane(r + f * th, p),
				new Plane(-r + f * th, p),
				new Plane(u + f * tv, p),
				new Plane(-u + f * tv, p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane)
			};
		}

		// False when the box lies wholly on the outer side of any plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (pl.GetDistanceToPoint(c) + reach < 0f) return false;
			}
			return true;
		}
	}
}

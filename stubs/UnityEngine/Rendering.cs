// Part of the stand-in for the Unity engine (stubs/UnityEngine): rendering state (Renderer, MeshFilter, Mesh, Material, Shader, GL); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material own;

		// Like Unity: the first get makes a copy that becomes this renderer's own.
		public Material material
		{
			get
			{
				if (own == null || !ReferenceEquals(own, sharedMaterial))
				{
					own = sharedMaterial != null ? new Material(sharedMaterial) : new Material("Default-Diffuse");
					own.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Diffuse") + " (Instance)";
					sharedMaterial = own;
				}
				return own;
			}
		}

		// World box of the MeshFilter's mesh bounds, else a unit box at the position.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Mesh m = mf != null ? mf.sharedMesh : null;
				Transform t = transform;
				if (m == null) return new Bounds(t.position, Vector3.one);
				Vector3 c = m.bounds.center, e = m.bounds.extents;
				Bounds wb = new Bounds(t.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					wb.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return wb;
			}
		}

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Camera cam = Camera.main;
				return cam != null && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), bounds);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh own;

		// The filter's own instance: a copy of sharedMesh (or a new mesh) on first get.
		public Mesh mesh
		{
			get
			{
				if (own == null || !ReferenceEquals(own, sharedMesh))
				{
					own = sharedMesh != null ? new Mesh(sharedMesh) : new Mesh();
					sharedMesh = own;
				}
				return own;
			}
		}
	}

	public class Mesh : Object
	{
		// Never changed in place (setters store copies), so copies of a mesh may share them.
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		int[] m_Triangles = new int[0];
		Bounds m_Bounds;

		public Mesh() { }
		internal Mesh(Mesh m)
		{
			name = m.name;
			m_Vertices = m.m_Vertices; m_Normals = m.m_Normals; m_Uv = m.m_Uv; m_Triangles = m.m_Triangles;
			m_Bounds = m.m_Bounds;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
		public Bounds bounds { get { return m_Bounds; } }

		public void MarkDynamic() { }
		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Triangles = new int[0];
			m_Bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			Vector3[] v = m_Vertices;
			if (v.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 lo = v[0], hi = v[0];
			for (int i = 1; i < v.Length; i++) { lo = Vector3.Min(lo, v[i]); hi = Vector3.Max(hi, v[i]); }
			m_Bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD = int.MaxValue;
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public int renderQueue = 2000;

		// A shader name or source: nothing is drawn, so it is not kept.
		public Material(string shader) { }
		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string n, Color c) { colors[n] = c; }
		// An unset colour reads as white (the usual shader default).
		public Color GetColor(string n) { Color c; return colors.TryGetValue(n, out c) ? c : Color.white; }
		// Shader parameters and texture offsets only change drawing: accepted, not kept.
		public void SetFloat(string n, float f) { }
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Texture GetTexture(string n) { Texture t; return textures.TryGetValue(n, out t) ? t : null; }
		public void SetTextureOffset(string n, Vector2 o) { }
		public bool SetPass(int pass) { return true; }
	}

	// Immediate-mode drawing: accepted, nothing is drawn.
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
	}
}

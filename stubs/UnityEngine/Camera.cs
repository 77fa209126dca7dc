// Part of the stand-in for the Unity engine (stubs/UnityEngine): Camera (view parameters; rendering fills the target with the background colour).

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Nothing is drawn, so a rendered frame is the background colour.
		public void Render()
		{
			if (targetTexture != null) targetTexture.fill = backgroundColor;
		}

		static Camera cached;

		// First enabled Camera on an object active in hierarchy tagged "MainCamera"; kept while it stays so.
		public static Camera main
		{
			get
			{
				if (IsMain(cached)) return cached;
				cached = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
					if (IsMain((Camera)o)) { cached = (Camera)o; break; }
				return cached;
			}
		}
		static bool IsMain(Camera c) { return c != null && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"; }
	}
}

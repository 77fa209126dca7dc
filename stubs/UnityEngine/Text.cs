// Part of the stand-in for the Unity engine (stubs/UnityEngine): TextMesh and GUIText (text state only).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}
}

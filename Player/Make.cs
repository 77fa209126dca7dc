using System;
using System.IO;
using UnityEngine;

// Placeholder makers for the scene builders: objects, coloured parts, texts, buttons, clips.
static class Make
{
	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static Material Mat(float r, float g, float b, float a = 1)
	{
		Material m = new Material("Placeholder");
		m.color = new Color(r, g, b, a);
		return m;
	}

	// A visible part: a MeshRenderer with its own placeholder material.
	public static Transform Part(string name, Transform parent, float x, float y, float z, Material mat, float sx = 1, float sy = 1, float sz = 1)
	{
		GameObject go = Go(name, parent, x, y, z);
		go.transform.localScale = new Vector3(sx, sy, sz);
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		return go.transform;
	}

	public static Transform Hidden(Transform t)
	{
		t.gameObject.SetActive(false);
		return t;
	}

	public static TextMesh Text(string name, Transform parent, float x, float y, string text)
	{
		TextMesh t = Go(name, parent, x, y, 0).AddComponent<TextMesh>();
		t.text = text;
		t.color = Color.white;
		return t;
	}

	public static T Btn<T>(string name, Transform parent, float x, float y, string label, bool back = false) where T : Button
	{
		GameObject go = Go(name, parent, x, y, 0);
		T b = go.AddComponent<T>();
		b.background = new Transform[] { Part("Background", go.transform, 0, 0, 0.01f, Mat(0.1f, 0.25f, 0.6f), 1.2f, 0.35f) };
		b.text = new Transform[] { Text("Label", go.transform, 0, 0, label).transform };
		b.isBackButton = back;
		b.sndClick = Clip("click", 0.1f);
		return b;
	}

	public static Button Btn(string name, Transform parent, float x, float y, string label, bool back = false)
	{
		return Btn<Button>(name, parent, x, y, label, back);
	}

	public static AudioClip Clip(string name, float seconds, int channels = 1)
	{
		return AudioClip.Create(name, (int)(44100 * seconds), channels, 44100, false);
	}

	public static Texture2D Tex()
	{
		return new Texture2D(4, 4);
	}

	// A data file of src/Resources, copied next to the Player's assembly.
	public static TextAsset Res(string file)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));
	}

	// The main camera at the origin looking along +z, so UI placed at z = 5 is in view.
	public static Camera MainCam()
	{
		GameObject go = Go("MainCamera");
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		go.AddComponent<AudioSource>();
		return cam;
	}

	// The root of a menu's UI, 5 units in front of the camera (view about ±1.6 by ±2.9 there).
	public static Transform Ui()
	{
		return Go("UI", null, 0, 0, 5).transform;
	}

	public static Transform Sky(Transform ui)
	{
		return Part("Sky", ui, 0, 0, 10, Mat(0.4f, 0.6f, 0.9f), 12, 20);
	}
}

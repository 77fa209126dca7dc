using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// The host: starts the game headless on the stand-in engine and turns commands read from standard
// input (one a line) into taps, touches, keys and time. Usage: Player [dataPath [seed]].
static class Program
{
	static void Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : "./save";
		EngineHost.Reset(Path.GetFullPath(dataPath));
		// Unity seeds its Random anew at each start; a second argument fixes the seed for a replay.
		EngineHost.Seed(args.Length > 1 ? int.Parse(args[1]) : Environment.TickCount);
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			Console.WriteLine(condition);
			if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
				Console.WriteLine(stackTrace);
		};
		Scenes.RegisterAll();
		Application.LoadLevel("Menu");
		// The load happens at the end of a frame; the next one starts the scene, so it can be tapped.
		EngineHost.Step();
		EngineHost.Step();

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "click":
					if (!EngineHost.Click(arg))
						Console.WriteLine("no " + arg + " on screen");
					break;
				case "touch":
					if (arg != "left" && arg != "right")
						goto default;
					// Low on that half of the screen; the frame after delivers it.
					EngineHost.Touch(new Vector2(Screen.width * (arg == "left" ? 0.25f : 0.75f), Screen.height * 0.25f));
					EngineHost.Step();
					break;
				case "key":
					if (arg != "escape")
						goto default;
					EngineHost.Key(KeyCode.Escape);
					EngineHost.Step();
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						goto default;
					EngineHost.Run(seconds);
					break;
				case "pause":
					EngineHost.ApplicationPause(true);
					EngineHost.Step();
					break;
				case "screen":
					PrintScreen();
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("commands: click NAME, touch left|right, key escape, wait S, pause, screen, quit");
					break;
			}
		}
	}

	// The loaded level, the texts in the main camera's view, and every active button.
	static void PrintScreen()
	{
		Console.WriteLine("level " + Application.loadedLevelName);
		Camera cam = Camera.main;
		Plane[] planes = cam != null ? GeometryUtility.CalculateFrustumPlanes(cam) : null;
		foreach (TextMesh t in (TextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
		{
			if (string.IsNullOrEmpty(t.text) || IsButtonLabel(t.transform))
				continue;
			if (planes == null || GeometryUtility.TestPlanesAABB(planes, new Bounds(t.transform.position, new Vector3(0.1f, 0.1f, 0.1f))))
				Console.WriteLine("  \"" + t.text.Replace("\n", " ") + "\"");
		}
		StringBuilder buttons = new StringBuilder();
		foreach (Button b in (Button[])UnityEngine.Object.FindObjectsOfType(typeof(Button)))
			buttons.Append(" [" + b.name + "]");
		foreach (ButtonImg b in (ButtonImg[])UnityEngine.Object.FindObjectsOfType(typeof(ButtonImg)))
			buttons.Append(" [" + b.name + "]");
		Console.WriteLine("  buttons:" + buttons);
		PrintTrack();
	}

	static readonly string[] colours = { "red", "blue", "yellow", "green" };

	static string Colour(int i)
	{
		return i >= 0 && i < colours.Length ? colours[i] : "white";
	}

	// In a race, what the camera shows of the track: the ship's lane and the walls beside it, the
	// cubes stuck to it (by lane), and the cubes, gems and power-up in the next 150 m (lane @ metres ahead).
	static void PrintTrack()
	{
		MainCubeController mc = (MainCubeController)UnityEngine.Object.FindObjectOfType(typeof(MainCubeController));
		if (mc == null)
			return;
		string[] walls = { "none", "none" };
		foreach (RailShaper r in (RailShaper[])UnityEngine.Object.FindObjectsOfType(typeof(RailShaper)))
		{
			int side = r.GetComponent<SideLeftWall>() != null ? 0 : r.GetComponent<SideRightWall>() != null ? 1 : -1;
			if (side >= 0 && r.fromTPos <= mc.tposition && r.toTPos >= mc.tposition)
				walls[side] = Colour(r.colorIndex);
		}
		StringBuilder stuck = new StringBuilder();
		SortedList<float, string> ahead = new SortedList<float, string>();
		foreach (CubeController c in (CubeController[])UnityEngine.Object.FindObjectsOfType(typeof(CubeController)))
		{
			if (c.isSticked)
				stuck.Append(" " + Colour(c.colorIndex) + " " + Mathf.RoundToInt(c.cubeMesh.localPosition.x));
			else if (!c.setToExplode)
				See(ahead, mc, c.tposition, Colour(c.colorIndex) + " cube " + c.lane);
		}
		foreach (GemController g in (GemController[])UnityEngine.Object.FindObjectsOfType(typeof(GemController)))
			if (g.gemMesh.gameObject.activeSelf)
				See(ahead, mc, g.tposition, "gem " + g.lane);
		foreach (PowerupMarker p in (PowerupMarker[])UnityEngine.Object.FindObjectsOfType(typeof(PowerupMarker)))
		{
			Vector3 at = mc.transform.InverseTransformPoint(p.transform.position);
			if (at.z > 0 && at.z < 150)
				ahead[at.z + 0.001f] = "power-up " + Mathf.RoundToInt(p.mainContainer.localPosition.x / 1.1f) + " @" + at.z.ToString("F0");
		}
		Console.WriteLine("  ship lane " + mc.lane + ", walls " + walls[0] + " | " + walls[1] + ", stuck:" + (stuck.Length > 0 ? stuck.ToString() : " none"));
		Console.WriteLine("  ahead: " + (ahead.Count > 0 ? string.Join(", ", ahead.Values) : "nothing"));
	}

	static void See(SortedList<float, string> ahead, MainCubeController mc, float t, string what)
	{
		float m = (t - mc.tposition) * 100;
		while (ahead.ContainsKey(m))
			m += 0.001f;
		if (m > -1 && m < 150)
			ahead[m] = what + " @" + m.ToString("F0");
	}

	static bool IsButtonLabel(Transform t)
	{
		return t.parent != null && (t.parent.GetComponent<Button>() != null || t.parent.GetComponent<ButtonImg>() != null);
	}
}

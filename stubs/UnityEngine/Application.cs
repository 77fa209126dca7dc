// Part of the stand-in for the Unity engine (stubs/UnityEngine): Application, Debug and LogType.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This stub gives an empty path unless the host sets one, whereas Unity gives a writable
		/// folder for each app.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (EngineHost.HasScene(name)) EngineHost.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' is unknown: it was not registered.");
		}
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
		/// <summary>
		/// This stub only logs the URL, whereas Unity hands it to the system to open in a browser
		/// or app.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		internal static void ClearLogHandlers() { logMessageReceived = null; }
		internal static void Log(string condition, string stackTrace, LogType type)
		{
			LogCallback h = logMessageReceived;
			if (h != null) h(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Application.Log(Text(message), "", LogType.Log); }
		public static void LogError(object message) { Application.Log(Text(message), "", LogType.Error); }
		public static void LogException(Exception e)
		{
			Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
		}
	}
}

// Part of the stand-in for the Unity engine (stubs/UnityEngine): PlayerPrefs, kept in one file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static SortedDictionary<string, object> prefs;  // int, float or string values

		/// <summary>
		/// This stub keeps every key in one text file under persistentDataPath. Unity keeps
		/// PlayerPrefs in a platform store instead, such as the registry on Windows or a plist on
		/// macOS.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		internal static void Drop() { prefs = null; }

		// Read on first use: one "type key=value" line per entry.
		static SortedDictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
				if (!File.Exists(FilePath)) return prefs;
				CultureInfo c = CultureInfo.InvariantCulture;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int sp = line.IndexOf(' '), eq = line.IndexOf('=');
					if (sp < 0 || eq < sp) continue;
					string type = line.Substring(0, sp), key = Unescape(line.Substring(sp + 1, eq - sp - 1)), v = Unescape(line.Substring(eq + 1));
					if (type == "int" && int.TryParse(v, NumberStyles.Integer, c, out int i)) prefs[key] = i;
					else if (type == "float" && float.TryParse(v, NumberStyles.Float, c, out float f)) prefs[key] = f;
					else if (type == "string") prefs[key] = v;
				}
				return prefs;
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append(' ').Append(Escape(kv.Key)).Append('=').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
		}
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char n = s[++i];
				sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n);
			}
			return sb.ToString();
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
	}
}

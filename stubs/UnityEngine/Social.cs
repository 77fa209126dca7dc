// Part of the stand-in for the Unity engine (stubs/UnityEngine): Social, the stand-in for the platform's sign-in and score service.
// That service cannot be had here: each call logs what it was asked and, no account being signed in, answers false.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class LocalUser
	{
		public void Authenticate(Action<bool> callback) { Social.Answer("Social.localUser.Authenticate", callback); }
	}

	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer("Social.ReportScore " + score.ToString(CultureInfo.InvariantCulture) + " " + board, callback);
		}
		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Answer("Social.ReportProgress " + id + " " + progress.ToString(CultureInfo.InvariantCulture), callback);
		}
		public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
		public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }

		internal static void Answer(string what, Action<bool> callback)
		{
			Debug.Log(what);
			if (callback != null) callback(false);
		}
	}
}

using System;
using UnityEngine;

/// <summary>
/// A persistent singleton over the platform's social service (sign-in, leaderboards, achievements),
/// the store links and the saved state of the rate prompt.
/// </summary>
public class SocialManager : MonoBehaviour
{
	public static SocialManager instance;

	const string PUBLISHER_ID = "YOUR_PUBLISHER_ID";
	// After the prompt was shown it is not offered again for this many days.
	const int DAYS_BETWEEN_RATE_PROMPTS = 3;

	void Awake ()
	{
		// A second copy from reloading a scene is destroyed so only the first instance remains.
		if (instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start ()
	{
		Social.localUser.Authenticate(success => { if (!success) Debug.Log("Social: not signed in"); });
	}

	public void ReportScore (string board, long score, Action<bool> callback)
	{
		Social.ReportScore(score, board, callback ?? (success => { }));
	}

	public void UnlockAchievement (string id, Action<bool> callback)
	{
		Social.ReportProgress(id, 100, callback ?? (success => { }));
	}

	public void ShowLeaderboardUI ()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementsUI ()
	{
		Social.ShowAchievementsUI();
	}

	public void RateApp (string appId)
	{
		Application.OpenURL("market://details?id=" + appId);
	}

	public void OpenStoreMoreGames ()
	{
		Application.OpenURL("market://search?q=pub:" + PUBLISHER_ID);
	}

	public void WeAskedTheUserToRateTheApp ()
	{
		PlayerPrefs.SetString("RATE-ASKED-TICKS", DateTime.UtcNow.Ticks.ToString());
		PlayerPrefs.Save();
	}

	public void WeShouldNotAskAgainToRateTheApp ()
	{
		PlayerPrefs.SetInt("RATE-NEVER", 1);
		PlayerPrefs.Save();
	}

	public bool ShouldWeAskTheUserToRateTheApp ()
	{
		if (PlayerPrefs.GetInt("RATE-NEVER", 0) == 1)
			return false;
		long asked;
		if (!long.TryParse(PlayerPrefs.GetString("RATE-ASKED-TICKS", ""), out asked))
			return true;
		return DateTime.UtcNow.Ticks - asked >= TimeSpan.TicksPerDay * DAYS_BETWEEN_RATE_PROMPTS;
	}
}

using UnityEngine;

public class EvdetraSocial
{
	public static string ACH_UNLOCK_ALL_SHIELD = "ACHIEVEMENT_ID_UNLOCK_ALL_SHIELD"; 
	public static string ACH_UNLOCK_ALL_GEM = "ACHIEVEMENT_ID_UNLOCK_ALL_GEM"; 
	public static string ACH_UNLOCK_ALL_MULTIPLIER = "ACHIEVEMENT_ID_UNLOCK_ALL_MULTIPLIER"; 
	public static string ACH_UNLOCK_ALL_FRENZY = "ACHIEVEMENT_ID_UNLOCK_ALL_FRENZY"; 
	public static string ACH_MAKE_1000_MTS = "ACHIEVEMENT_ID_MAKE_1000_MTS"; 
	public static string ACH_MAKE_5000_MTS = "ACHIEVEMENT_ID_MAKE_5000_MTS"; 
	public static string ACH_MAKE_10000_MTS = "ACHIEVEMENT_ID_MAKE_10000_MTS"; 
	public static string ACH_GET_10X_MULTIPLIER = "ACHIEVEMENT_ID_GET_10X_MULTIPLIER"; 
	public static string ACH_GET_25X_MULTIPLIER = "ACHIEVEMENT_ID_GET_25X_MULTIPLIER"; 
	public static string ACH_GET_50X_MULTIPLIER = "ACHIEVEMENT_ID_GET_50X_MULTIPLIER"; 

	/// <summary>
	/// Leaderboard IDs are used only inside this class.
	/// </summary>
	private static string LEAD_BEST_MULTIPLIER = "LEADERBOARD_ID_BEST_MULTIPLIER";
	private static string LEAD_MAX_DISTANCE = "LEADERBOARD_ID_MAX_DISTANCE";

    /// <summary>
    /// A null callback is passed, so the report's result is not seen here.
    /// </summary>
    public static void ReportDistance(int dist) {SocialManager.instance.ReportScore(LEAD_MAX_DISTANCE, dist, null);}

	public static void ReportMultiplier(int multiplier) {SocialManager.instance.ReportScore(LEAD_BEST_MULTIPLIER, multiplier, null);}

	public static void UnlockAchievement(string ach) {SocialManager.instance.UnlockAchievement(ach, null);}

	//Detects whether every Power Up is on its last level and, if so,
	//unlocks the matching Achievement for that Power Up.

	public static void FixBugAchievementsNotUnlocking() {
		// Level n uses entry n-1, so the last level is Length, e.g. 5 upgrades at level 5
		// unlocks. The check runs on every call and does not first test whether the achievement is
		// already unlocked.
		if (UpgradesManager.instance.gemUpgrades.Length <= UpgradesManager.instance.gemLevel) {UnlockAchievement(EvdetraSocial.ACH_UNLOCK_ALL_GEM);}
		
		if (UpgradesManager.instance.shieldUpgrades.Length <= UpgradesManager.instance.shieldLevel) {UnlockAchievement(EvdetraSocial.ACH_UNLOCK_ALL_SHIELD);}
		
		if (UpgradesManager.instance.multiplierUpgrades.Length <= UpgradesManager.instance.multiplierLevel) {UnlockAchievement(EvdetraSocial.ACH_UNLOCK_ALL_MULTIPLIER);}
		
		if (UpgradesManager.instance.frenzyUpgrades.Length <= UpgradesManager.instance.frenzyLevel) {UnlockAchievement(EvdetraSocial.ACH_UNLOCK_ALL_FRENZY);}
	}
	
}

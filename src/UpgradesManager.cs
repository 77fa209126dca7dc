using UnityEngine;

/// <summary>
/// One level of an upgrade: the value it gives and its price in gems.
/// </summary>
[System.Serializable]
public class Upgrade
{
	public float value;
	public int price;
}

/// <summary>
/// A persistent singleton with the upgrade tables set in the scene and the levels bought, kept in
/// PlayerPrefs. Level 0 is none bought; level n uses entry n-1.
/// </summary>
public class UpgradesManager : MonoBehaviour
{
	public enum Kind { Gem, Shield, Multiplier, Frenzy, Headstart }

	public static UpgradesManager instance;

	public Upgrade[] gemUpgrades;
	public Upgrade[] shieldUpgrades;
	public Upgrade[] multiplierUpgrades;
	public Upgrade[] frenzyUpgrades;
	public Upgrade[] headstartUpgrades;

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

	public int gemLevel {get {return GetLevel(Kind.Gem);} set {SetLevel(Kind.Gem, value);}}
	public int shieldLevel {get {return GetLevel(Kind.Shield);} set {SetLevel(Kind.Shield, value);}}
	public int multiplierLevel {get {return GetLevel(Kind.Multiplier);} set {SetLevel(Kind.Multiplier, value);}}
	public int frenzyLevel {get {return GetLevel(Kind.Frenzy);} set {SetLevel(Kind.Frenzy, value);}}
	public int headstartLevel {get {return GetLevel(Kind.Headstart);} set {SetLevel(Kind.Headstart, value);}}

	// Keys are "UPGRADE-LEVEL-GEM", "UPGRADE-LEVEL-SHIELD" and so on.
	static string LevelKey (Kind kind)
	{
		return "UPGRADE-LEVEL-" + kind.ToString().ToUpperInvariant();
	}

	public int GetLevel (Kind kind)
	{
		return PlayerPrefs.GetInt(LevelKey(kind), 0);
	}

	void SetLevel (Kind kind, int level)
	{
		PlayerPrefs.SetInt(LevelKey(kind), level);
	}

	public Upgrade[] GetUpgrades (Kind kind)
	{
		switch (kind)
		{
			case Kind.Gem: return gemUpgrades;
			case Kind.Shield: return shieldUpgrades;
			case Kind.Multiplier: return multiplierUpgrades;
			case Kind.Frenzy: return frenzyUpgrades;
			default: return headstartUpgrades;
		}
	}

	/// <summary>
	/// Buys the next level with the gems saved under "TOTAL-GEMS". Refused at the last level or when
	/// the gems are short.
	/// </summary>
	public bool BuyNext (Kind kind)
	{
		Upgrade[] upgrades = GetUpgrades(kind);
		int level = GetLevel(kind);
		int gems = PlayerPrefs.GetInt("TOTAL-GEMS", 0);
		if (level >= upgrades.Length || gems < upgrades[level].price)
			return false;

		PlayerPrefs.SetInt("TOTAL-GEMS", gems - upgrades[level].price);
		SetLevel(kind, level + 1);
		PlayerPrefs.Save();
		return true;
	}
}

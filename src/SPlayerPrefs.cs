using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs floats kept with a check value beside them; a value whose check does not match, such
/// as one edited by hand, reads as the default.
/// </summary>
public static class SPlayerPrefs
{
	const string SALT = "k7#Qz9-lane-salt";

	public static float GetFloat (string key, float defaultValue)
	{
		if (!PlayerPrefs.HasKey(key))
			return defaultValue;
		float value = PlayerPrefs.GetFloat(key, defaultValue);
		return PlayerPrefs.GetString(key + "_CHK", "") == Check(key, value) ? value : defaultValue;
	}

	public static void SetFloat (string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.SetString(key + "_CHK", Check(key, value));
	}

	static string Check (string key, float value)
	{
		string text = key + "|" + value.ToString("R", CultureInfo.InvariantCulture) + "|" + SALT;
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
	}
}

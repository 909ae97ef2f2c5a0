// Stand-in for the SecurityPlayerPrefs asset. The real one encrypts keys and values; this one stores
// them plainly through UnityEngine.PlayerPrefs under the same key (bools as ints 0/1).
using UnityEngine;

public static class SecurityPlayerPrefs
{
	public static bool GetBool (string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool (string key, bool value)
	{
		PlayerPrefs.SetInt (key, value ? 1 : 0);
	}

	public static int GetInt (string key, int defaultValue)
	{
		return PlayerPrefs.GetInt (key, defaultValue);
	}

	public static void SetInt (string key, int value)
	{
		PlayerPrefs.SetInt (key, value);
	}

	public static string GetString (string key, string defaultValue)
	{
		return PlayerPrefs.GetString (key, defaultValue);
	}

	public static void SetString (string key, string value)
	{
		PlayerPrefs.SetString (key, value);
	}
}

// Stand-in for the EncryptedPlayerPrefs plug-in: each value is kept in PlayerPrefs with a keyed
// checksum; a value whose checksum fails reads as the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	const string secret = "knight-town";

	static string Checksum(string key, string value)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(secret + key + "=" + value)));
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value + "|" + Checksum(key, value));
	}

	public static string GetString(string key, string defaultValue)
	{
		string stored = PlayerPrefs.GetString(key, null);
		int bar = stored == null ? -1 : stored.LastIndexOf('|');
		if (bar < 0) return defaultValue;
		string value = stored.Substring(0, bar);
		return stored.Substring(bar + 1) == Checksum(key, value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
	}
}

// Stand-in for the PlayerPrefsX script: int arrays kept in UnityEngine.PlayerPrefs as comma-separated strings.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
	}

	// Empty when the key is missing.
	public static int[] GetIntArray(string key)
	{
		string text = PlayerPrefs.GetString(key, "");
		if (text == "") return new int[0];
		return Array.ConvertAll(text.Split(','), int.Parse);
	}
}

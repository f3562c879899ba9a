// Stand-in for EncryptedPlayerPrefs (the community tamper-checked PlayerPrefs script): each value is kept in PlayerPrefs
// under its key, beside a check "md5_" + key = Md5 of the key, the value and the salt `keys` the game sets.
// A value changed outside this class (its check no longer matches) is refused: the reader gets the default.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs {
	public static string[] keys = new string[0];

	public static string Md5(string strToEncrypt) {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash) hex.Append(b.ToString("x2"));
		return hex.ToString();
	}

	static string check(string key, string value) {
		return Md5(key + "=" + value + "#" + string.Join("#", keys));
	}

	static bool intact(string key, string value) {
		return PlayerPrefs.GetString("md5_" + key) == check(key, value);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString("md5_" + key, check(key, value.ToString()));
	}

	public static int GetInt(string key, int defaultValue = 0) {
		if (!PlayerPrefs.HasKey(key)) return defaultValue;
		int value = PlayerPrefs.GetInt(key);
		return intact(key, value.ToString()) ? value : defaultValue;
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString("md5_" + key, check(key, value));
	}

	public static string GetString(string key, string defaultValue = "") {
		if (!PlayerPrefs.HasKey(key)) return defaultValue;
		string value = PlayerPrefs.GetString(key);
		return intact(key, value) ? value : defaultValue;
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey("md5_" + key);
	}
}

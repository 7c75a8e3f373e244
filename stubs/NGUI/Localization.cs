// Stands in for NGUI's Localization: the current language's key-to-text table, plus the project's table of replaced texts.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static string mLanguage;
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	// Texts stored by ReplaceKey (e.g. formatted patterns); looked up before the language table.
	static Dictionary<string, string> mReplacement = new Dictionary<string, string>();
	static HashSet<string> mWarned = new HashSet<string>();

	public static string language { get { return mLanguage; } set { mLanguage = value; } }

	public static void Set(string languageName, Dictionary<string, string> dictionary)
	{
		mLanguage = languageName;
		mDictionary = dictionary ?? new Dictionary<string, string>();
		mReplacement.Clear();
		UILocalize.LocalizeAll();
	}

	// The text of a key, or the key itself when it is missing.
	public static string Get(string key, bool warnIfMissing = true)
	{
		if (string.IsNullOrEmpty(key)) return key;
		string val;
		if (mReplacement.TryGetValue(key, out val)) return val;
		if (mDictionary.TryGetValue(key, out val)) return val;
		if (warnIfMissing && mWarned.Add(key)) Debug.LogWarning("Localization key not found: '" + key + "' for language " + mLanguage);
		return key;
	}

	public static bool Exists(string key)
	{
		return key != null && (mReplacement.ContainsKey(key) || mDictionary.ContainsKey(key));
	}

	public static bool ContainsReplaceKey(string key)
	{
		return key != null && mReplacement.ContainsKey(key);
	}

	public static void ReplaceKey(string key, string val)
	{
		if (val != null) mReplacement[key] = val;
		else mReplacement.Remove(key);
	}
}

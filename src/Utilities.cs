using UnityEngine;

/// <summary>
/// Global name for utls.Utilities, for callers without "using utls;" (AudioManager). Everything is
/// handed on, so both names share one cache and one set of reference counts.
/// </summary>
public static class Utilities
{
	public static T Load<T>(string path) where T : Object
	{
		return utls.Utilities.Load<T>(path);
	}

	public static void RemoveReference(string path)
	{
		utls.Utilities.RemoveReference(path);
	}
}

// Stands in for NGUI's UILocalize: sets the label on its object to the text of its key, and again when the language changes.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	static readonly List<UILocalize> mLive = new List<UILocalize>();

	void OnEnable() { mLive.Add(this); OnLocalize(); }

	void OnDisable() { mLive.Remove(this); }

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}

	/// <summary>Called by Localization.Set, as NGUI broadcasts OnLocalize.</summary>
	internal static void LocalizeAll()
	{
		foreach (UILocalize l in mLive.ToArray()) l.OnLocalize();
	}
}

// Stands in for NGUI's UIPopupList: a list of items, the chosen one as value, and an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// The items are localization keys: they are shown through Localization.Get.
	public bool isLocalized = false;
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	// How an item reads on screen.
	public string GetDisplayText(string item)
	{
		return isLocalized && item != null ? Localization.Get(item, false) : item;
	}

	public void AddItem(string text) { items.Add(text); }

	public void Clear() { items.Clear(); }

	// A choice as the player makes it: the item itself or the text it shows.
	public bool Pick(string item)
	{
		if (!enabled || !gameObject.activeInHierarchy) return false;
		string found = items.Contains(item) ? item : items.Find(i => GetDisplayText(i) == item);
		if (found == null) return false;
		value = found;
		return true;
	}
}

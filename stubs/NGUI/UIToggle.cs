// Stands in for NGUI's UIToggle: an on/off control with radio groups and an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	// Enabled toggles, for radio groups.
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mInit;
	bool mIsActive;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mIsActive = startsActive;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	public bool value
	{
		get { Init(); return mIsActive; }
		set
		{
			Init();
			// In a radio group the chosen toggle cannot be turned off by itself.
			if (!value && group != 0 && !optionCanBeNone && mIsActive) return;
			Set(value, true);
		}
	}

	public void Set(bool state, bool notify)
	{
		Init();
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group && t.value) t.Set(false, notify);
		}
		if (mIsActive == state) return;
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (notify)
		{
			UIToggle prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	// A click as the player makes it: flips the toggle unless it is disabled or hidden.
	public bool Click()
	{
		if (!enabled || !gameObject.activeInHierarchy) return false;
		NGUITools.SendMessage(gameObject, "OnClick");
		return true;
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void OnDestroy() { list.Remove(this); }
}

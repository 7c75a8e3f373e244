// Stands in for NGUI's UIButton: runs its onClick list when clicked (the console player calls Click).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; SetState(value ? State.Normal : State.Disabled, true); }
	}

	// A click as the player makes it: ignored when disabled or hidden; otherwise every component
	// of the object gets OnClick (this button, a UIEventListener, any script declaring OnClick).
	public bool Click()
	{
		if (!isEnabled || !gameObject.activeInHierarchy) return false;
		NGUITools.SendMessage(gameObject, "OnClick");
		return true;
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}

// Stands in for NGUI's UIProgressBar: a value from 0 to 1 with an onChange list and a drag-finished callback.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps = 0;
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	// A drag as the player makes it: moves to v, then reports the end of the drag.
	public bool DragTo(float v)
	{
		if (!enabled || !gameObject.activeInHierarchy) return false;
		value = v;
		if (onDragFinished != null) onDragFinished();
		return true;
	}
}

// Stands in for NGUI's UIButtonColor: tints the target widget by state (normal, hover, pressed, disabled).
using UnityEngine;

/// <summary>
/// Colors change at once here, ignoring the instant argument, while NGUI's UIButtonColor tweens to
/// them over its duration unless instant is set.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(0.88f, 0.78f, 0.59f, 1f);
	public Color pressed = new Color(0.72f, 0.64f, 0.48f, 1f);
	public Color disabledColor = Color.gray;

	bool mInit;
	Color mDefaultColor;
	State mState = State.Normal;
	UIWidget mWidget;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; if (mState == State.Normal) Apply(); }
	}

	public State state { get { return mState; } set { SetState(value, false); } }

	public virtual void SetState(State s, bool instant)
	{
		Init();
		mState = s;
		Apply();
	}

	void Apply()
	{
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}
}

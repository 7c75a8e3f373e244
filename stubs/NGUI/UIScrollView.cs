// Stands in for NGUI's UIScrollView: a panel whose content moves; keeps its movement axes and start position.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragStarted;

	bool mInit;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public virtual bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public virtual bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mStartPos = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartOffset = p.clipOffset;
	}

	void Awake() { Init(); }

	// Moves the content back to where it started.
	public void ResetPosition()
	{
		Init();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPos;
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartOffset;
	}

	// Moves the content by an offset while the clip area stays in place, as a drag does.
	public void MoveRelative(Vector3 relative)
	{
		Init();
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}
}

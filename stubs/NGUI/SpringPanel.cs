// Stands in for NGUI's SpringPanel: eases a panel's local position to a target; its clip area stays in place.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		float f = 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime);
		Vector3 after = before + (target - before) * f;
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done) after = target;
		Vector3 delta = after - before;
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		// Only the clip offset follows the move here, whereas NGUI also updates the scroll view's
		// scroll bars.
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - delta.x, p.clipOffset.y - delta.y);
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

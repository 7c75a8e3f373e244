// Stands in for NGUI's UIPanel: depth, alpha and an optional clip area (1280x720 around its position unless set).
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping { None, SoftClip }

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Clipping mClipping = Clipping.None;
	// Clip area in the panel's local space: center x, y, width, height.
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 1280f, 720f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// Corners of the clip area in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
			float hw = mClipRange.z * 0.5f, hh = mClipRange.w * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(cx - hw, cy - hh, 0f)),
				t.TransformPoint(new Vector3(cx - hw, cy + hh, 0f)),
				t.TransformPoint(new Vector3(cx + hw, cy + hh, 0f)),
				t.TransformPoint(new Vector3(cx + hw, cy - hh, 0f)),
			};
		}
	}

	// Whether a world point lies inside the clip area (always true for a panel that does not clip).
	public bool IsVisible(Vector3 worldPos)
	{
		if (mClipping == Clipping.None) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		float cx = mClipRange.x + mClipOffset.x, cy = mClipRange.y + mClipOffset.y;
		return Mathf.Abs(p.x - cx) <= mClipRange.z * 0.5f && Mathf.Abs(p.y - cy) <= mClipRange.w * 0.5f;
	}
}

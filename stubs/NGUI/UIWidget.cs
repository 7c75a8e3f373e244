// Stands in for NGUI's UIWidget: color, alpha, depth and size of a drawn element (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }

	// The panel that draws this widget: the nearest UIPanel on this object or a parent.
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}
}

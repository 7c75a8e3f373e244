// Stands in for NGUI's UISprite: a widget showing a named atlas sprite (only the name is kept).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

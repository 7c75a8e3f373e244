/*
 * Window wrapper for the single-button popup. onInitialize instantiates the prefab once and wires
 * its button, ShowPopup queues the text and then shows the window on the popup layer, and show and
 * hide just toggle the content object.
 */
using UnityEngine;

public class YesModalViewWindow : UIWindowController
{
	public const string path = "UILocal/YesModalView";

	YesModalView content;
	UIPanel panel;

	public static void ShowPopup(string text)
	{
		var window = UIManager.Window<YesModalViewWindow>();
		// The text is dropped if the content has not been instantiated yet.
		window.SetText(text);
		UIManager.Instance.ShowWindow<YesModalViewWindow>(UILayerType.Popup);
	}

	public void SetText(string text)
	{
		if( content != null )
			content.SetText(text);
	}

	protected override void onInitialize ()
	{
		// Guarded so the prefab is instantiated, and Init wires the button, only once.
		if( content == null )
		{
			var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), this.GetType().FullName);
			if( obj != null )
				content = obj.GetComponent<YesModalView>();
			if( content != null )
			{
				panel = content.GetComponent<UIPanel>();
				content.Init();
			}
		}
	}
	protected override void onShow ()
	{
		if( content != null )
			content.gameObject.SetActive(true);
	}
	protected override void onHide ()
	{
		if( content != null )
			content.gameObject.SetActive(false);
	}

	protected override UIPanel Panel {
		get {
			return panel;
		}
	}

	public override void Destroy ()
	{
		if( content != null )
			GameObject.Destroy(content.gameObject);
	}

	public override UIAnimation uiAnimation ()
	{
		// Requires the content that onInitialize creates.
		return UIAnimation.Get (content.gameObject);
	}
}

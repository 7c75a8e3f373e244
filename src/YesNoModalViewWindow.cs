/*
 * Window wrapper for the yes/no popup. onInitialize instantiates the prefab once and wires both
 * buttons, ShowPopup passes the text and callbacks and then shows the window on the popup layer,
 * and show and hide toggle the content object.
 */
using UnityEngine;
using System;

public class YesNoModalViewWindow : UIWindowController
{
	public const string path = "UILocal/YesNoModalView";

	YesNoModalView content;
	UIPanel panel;

	public static void ShowPopup(string text, Action onYes, Action onNo)
	{
		var window = UIManager.Window<YesNoModalViewWindow>();
		// If the content does not exist yet, the text and callbacks are dropped.
		window.SetText(text, onYes, onNo);
		UIManager.Instance.ShowWindow<YesNoModalViewWindow>(UILayerType.Popup);
	}

	void SetText(string text, Action onYes, Action onNo)
	{
		if( content != null )
			content.Set(text, onYes, onNo);
	}

	protected override void onInitialize ()
	{
		// Guarded so Init wires the buttons only once; a second Init would add duplicate click
		// handlers.
		if( content == null )
		{
			var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), this.GetType().FullName);
			if( obj != null )
				content = obj.GetComponent<YesNoModalView>();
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

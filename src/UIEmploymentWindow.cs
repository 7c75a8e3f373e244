/*
 * Window wrapper that builds the employment content once at initialization and afterwards only
 * shows or hides it. A new mercenary is rolled on every show.
 */
using UnityEngine;

public class UIEmploymentWindow : UIWindowController
{
	public const string path = "UILocal/UIEmployment";

	UIEmployment content;
	UIPanel panel;

	protected override void onInitialize()
	{
		if( content == null )
		{
			var obj = uiManager.InstantiateContent( Resources.Load<GameObject>( path ), GetType().FullName );

			if( obj != null )
			{
				content = obj.GetComponent<UIEmployment>();
			}

			if( content != null )
			{
				panel = content.GetComponent<UIPanel>();
				// Init leaves the content inactive until onShow activates it.
				content.Init();
			}
		}
	}

	protected override void onShow()
	{
		if( content != null )
		{
			// Show runs before activation, so the panel appears already filled.
			content.Show();
			content.gameObject.SetActive( true );
		}
	}

	protected override void onHide()
	{
		if( content != null )
		{
			// Hiding only deactivates the content, so it and its wired buttons persist between
			// shows.
			content.gameObject.SetActive( false );
		}
	}

	protected override UIPanel Panel
	{
		get
		{
			return panel;
		}
	}

	public override void Destroy()
	{
		if( content != null )
		{
			Destroy( content.gameObject );
		}
	}

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get( content.gameObject );
    }
}

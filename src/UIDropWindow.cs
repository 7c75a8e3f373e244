/*
 * Window wrapper that loads the drop prefab on the first show and passes it the current SetOffLog.
 * Every hide tears the content down, so the log must be assigned before the window is shown.
 */
using UnityEngine;

public class UIDropWindow : UIWindowController
{
	public const string path = "UILocal/UIDrop";
	UIDrop content;
	UIPanel panel;

	SetOffLog m_SetOffLog;

	public SetOffLog SetOffLog
	{
		get
		{
			return m_SetOffLog;
		}
		set
		{
			m_SetOffLog = value;
		}
	}
	
	protected override void onShow()
	{
		if( content == null )
		{
			var obj = uiManager.InstantiateContent( Resources.Load<GameObject>( path ), GetType().FullName );

			if( obj != null )
			{
				content = obj.GetComponent<UIDrop>();
			}

			if( content != null )
			{
				panel = content.GetComponent<UIPanel>();

				content.Init( SetOffLog );
			}
		}
	}
	
	protected override void onHide()
	{
		Destroy();
	}
	
	protected override UIPanel Panel
	{
		get
		{
			return panel;
		}
	}
	
	protected override void onSetDepth( int value )
	{
		if( content != null )
		{
			// The content is kept one depth above the value given to the window.
			content.SetDepth( value + 1 );
		}
	}

	public override void Destroy()
	{
		if( content != null )
		{
			// The content goes back through its ReturnToPool before its object is destroyed, and
			// the log reference is then dropped.
			content.ReturnToPool();
			Destroy( content.gameObject );
			SetOffLog = null;
		}
	}
}

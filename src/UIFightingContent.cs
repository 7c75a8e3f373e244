/*
 * Shows one fight log entry in a detail popup. The window controller instantiates the content
 * prefab on initialization, forwards SetData and depth to it, and switches its object on and off
 * on show and hide. The content fills its title, time and log labels, adds a close handler once,
 * and resets the scroll view position on every fill.
 */
using System;
using UnityEngine;

public class UIFightingContentWindow : UIWindowController
{
	public const string path = "UILocal/UIFightingContent";

	UIFightingContent content;
	UIPanel panel;
	protected override void onInitialize ()
	{
		if(content == null)
		{
			GameObject go = uiManager.InstantiateContent(Resources.Load<GameObject>(path),GetType().FullName);
			if(go != null)
			{
				content = go.GetComponent<UIFightingContent>();
			}
			if(content != null)
			{
				panel = content.GetComponent<UIPanel>();
			}
		}
	}

	public void SetData (string title,string time,string log)
	{
		// Ignored when the prefab did not load.
		if(content != null)
		{
			content.SetData(title,time,log);
		}
	}

	protected override void onShow ()
	{
		if(content != null)
		{
			content.gameObject.SetActive(true);
		}
	}
	
	protected override void onHide ()
	{
		if(content != null)
		{
			content.gameObject.SetActive(false);
		}
	}

	protected override UIPanel Panel
	{
		get
		{
			return panel;
		}
	}

	protected override void onSetDepth (int value)
	{
		if(content != null)
		{
			// The content panel sits one depth above the given value.
			content.SetDepth(value + 1);
		}
	}

	public override void Destroy ()
	{
		// After this, Unity's null check treats content as null, so onShow, onHide and SetData
		// skip it.
		if(content != null)
		{
			UnityEngine.Object.Destroy(content.gameObject);
		}
	}
}



public class UIFightingContent : MonoBehaviour
{
	private string Title
	{
		get
		{
			return m_UILabel[0].text;
		}
		set
		{
			m_UILabel[0].text = value;
		}
	}
	private string Time
	{
		get
		{
			return m_UILabel[1].text;
		}
		set
		{
			m_UILabel[1].text = value;
		}
	}
	private string Log
	{
		get
		{
			return m_UILabel[2].text;
		}
		set
		{
			m_UILabel[2].text = value;
		}
	}
	[SerializeField] UIButton m_UIButton;
	[SerializeField] UILabel[] m_UILabel;
	[SerializeField] UIPanel m_UIPanel;
	[SerializeField] UIScrollView m_UIScrollView;

	public void SetData (string title,string time,string log)
	{
		Title = title;
		Time = time;
		Log = log;

		// The close handler is added only on the first fill, so repeated SetData calls do not
		// stack it.
		if(m_UIButton.onClick.Count == 0)
		{
			m_UIButton.onClick.Add(new EventDelegate(() => {
				UIManager.Instance.HideWindow<UIFightingContentWindow>();
			}));
		}

		m_UIScrollView.ResetPosition();
	}

	public void SetDepth (int value)
	{
		m_UIPanel.depth = value;
	}
}

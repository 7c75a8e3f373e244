/*
 * Queues messages for a one-button popup, showing the oldest message and advancing on each click
 * until the queue empties, then hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class YesPopupModalBase : MonoBehaviour
{
	[SerializeField] UILabel m_UILabel;
	[SerializeField] UIButton m_UIButton;

	List<string> m_TempString = new List<string>();
	
	public void Init()
	{
		m_UIButton.onClick.Add(new EventDelegate(HideWindow));
	}
	public void SetText(string text)
	{
		m_TempString.Add (text);
		// Shows the head of the queue, not the new text. For example, after "A" and then "B", A
		// stays up and B appears after one click.
		UILabelText = m_TempString[0];
	}
	void HideWindow()
	{
		var count = m_TempString.Count;
		if( count > 1 )
		{
			m_TempString.RemoveAt (0);
			UILabelText = m_TempString[0];
		}
		else
		{
			m_TempString.Clear();
			HideTargetWindow();
		}


	}

	string UILabelText { get{ return m_UILabel.text; } set{ m_UILabel.text = value; } }

	protected abstract void HideTargetWindow ();
}

using UnityEngine;
using System;

public abstract class YesNoPopupModalBase : MonoBehaviour
{
	[SerializeField] UIButton[] m_UIButton;
	Action m_YesAction;
	Action m_NoAction;
	bool m_SetAgain;

	
	/// <summary>
	/// The first button is Yes and the second is No; the serialized array needs at least two
	/// entries.
	/// </summary>
	public virtual void Init ()
	{
		m_UIButton[0].onClick.Add(new EventDelegate(OnYesButton));
		m_UIButton[1].onClick.Add(new EventDelegate(OnNoButton));
	}
	public virtual void Set(Action onYes, Action onNo)
	{
		m_YesAction = onYes;
		m_NoAction = onNo;
		m_SetAgain = true;
	}

	/// <summary>
	/// The callback runs before the window hides, so it can open another popup; one that it opens
	/// on this same window keeps the window showing.
	/// </summary>
	void OnYesButton ()
	{
		m_SetAgain = false;
		if( m_YesAction != null )
		{
			m_YesAction();
		}
		if( !m_SetAgain )
		{
			HideWindow();
		}
	}
	void OnNoButton ()
	{
		m_SetAgain = false;
		if( m_NoAction != null )
		{
			m_NoAction();
		}
		if( !m_SetAgain )
		{
			HideWindow();
		}
	}
	
	protected abstract void HideWindow();
}

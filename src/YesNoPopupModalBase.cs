using UnityEngine;
using System;

public abstract class YesNoPopupModalBase : MonoBehaviour
{
	[SerializeField] UIButton[] m_UIButton;
	Action m_YesAction;
	Action m_NoAction;

	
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
	}

	/// <summary>
	/// The callback runs before the window hides, so it can open another popup.
	/// </summary>
	void OnYesButton ()
	{
		if( m_YesAction != null )
		{
			m_YesAction();
		}
		HideWindow();
	}
	void OnNoButton ()
	{
		if( m_NoAction != null )
		{
			m_NoAction();
		}
		HideWindow();
	}
	
	protected abstract void HideWindow();
}

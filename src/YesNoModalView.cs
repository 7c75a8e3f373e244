/*
 * Two-button popup that sets its label and its callbacks together and hides its own window when
 * the base asks.
 */
using UnityEngine;
using System;


public class YesNoModalView : YesNoPopupModalBase
{
	[SerializeField] UILabel m_UILabel;

	public void Set(string text, Action onYes, Action onNo)
	{
		base.Set(onYes, onNo);
		m_UILabel.text = text;
	}

	protected override void HideWindow ()
	{
		UIManager.Instance.HideWindow<YesNoModalViewWindow>();
	}
}

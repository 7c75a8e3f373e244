/*
 * Closes its own window once the single-button popup's message queue empties.
 */
using UnityEngine;

public class YesModalView : YesPopupModalBase
{
	protected override void HideTargetWindow()
	{
		UIManager.Instance.HideWindow<YesModalViewWindow>();
	}
}

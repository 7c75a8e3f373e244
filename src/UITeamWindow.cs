/*
 * Window wrapper for the team screen. It creates the content on first show and calls Init again on
 * later shows while the content still exists. Hiding destroys the content.
 */
using UnityEngine;

public class UITeamWindow : UIWindowController {

	public const string path = "UILocal/UITeam";
	private UITeam content;
	private UIPanel panel;

	protected override void onShow() {
		if (content == null) {
			var load = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
			if (load != null) {
				content = load.GetComponent<UITeam>();
			}
			if (content != null) {
				panel = content.GetComponent<UIPanel>();
				content.Init();
			}
		} else {
			content.Init();
		}
	}

	protected override void onHide() {
		if (content != null) {
			Destroy();
		}
	}

	protected override UIPanel Panel { get { return panel; } }

	protected override void onSetDepth(int value) {
		if (content != null) {
			// The pre-increment gives the rows one depth above the value passed in: 10 becomes 11.
			content.SetPanelDepth(++value);
		}
	}

	public override void Destroy() {
		if (content != null) {
			GameObject.Destroy(content.gameObject);
		}
	}

	public override UIAnimation uiAnimation() {
		return UIAnimation.Get(content.gameObject);
	}
}

/*
 * Window wrapper for settings that builds and initializes a new content each time it is shown and
 * destroys it on hide. Because of this, UISetting.Init and its listener setup run on a fresh
 * instance at every showing.
 */
using UnityEngine;

public class UISettingWindow : UIWindowController {

	public const string path = "UILocal/UISetting";
	private UISetting content;
	private UIPanel panel;

	protected override void onShow() {
		if (content == null) {
			var load = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
			if (load != null) {
				content = load.GetComponent<UISetting>();
			}
			if (content != null) {
				panel = content.GetComponent<UIPanel>();
				content.Init();
			}
		}
	}

	/// <summary>
	/// Hiding destroys the content instead of deactivating it, so unsaved view state is not kept.
	/// </summary>
	protected override void onHide() {
		if (content != null) {
			Destroy();
		}
	}

	protected override UIPanel Panel { get { return panel; } }

	public override void Destroy() {
		if (content != null) {
			GameObject.Destroy(content.gameObject);
		}
	}

	public override UIAnimation uiAnimation() {
		return UIAnimation.Get(content.gameObject);
	}
}

/*
 * Window wrapper for the sell popup. It loads the popup prefab once in onInitialize and keeps it
 * between showings by toggling its active state. ShowPopup passes the item and callbacks to the
 * content before showing it. If the content has not been created, SetText skips it silently.
 */
using UnityEngine;

public class UISellItemWindow : UIWindowController {

	public const string path = "UILocal/UISellItem";
	private UISellItem content;
	private UIPanel panel;

	public static void ShowPopup(ItemData item, System.Action<int> onYes, System.Action<int> onNo) {
		UISellItemWindow window = UIManager.Window<UISellItemWindow>();

		window.SetText(item, onYes, onNo);

		Singleton<UIManager>.Instance.ShowWindow<UISellItemWindow>(UILayerType.Popup);
	}

	private void SetText(ItemData item, System.Action<int> onYes, System.Action<int> onNo) {
		if (content != null) {
			content.Set(item, onYes, onNo);
		}
	}

	protected override void onInitialize() {
		if (content == null) {
			// Runs only while content is null, so the prefab is instantiated and Init is called at
			// most once for this window.
			var load = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
			if (load != null) {
				content = load.GetComponent<UISellItem>();
			}
			if (content != null) {
				panel = content.GetComponent<UIPanel>();
				content.Init();
			}
		}
	}

	/// <summary>
	/// Showing and hiding only activate and deactivate the content, which keeps its state and
	/// registered events between popups.
	/// </summary>
	protected override void onShow() {
		if (content != null) {
			content.gameObject.SetActive(true);
		}
	}

	protected override void onHide() {
		if (content != null) {
			content.gameObject.SetActive(false);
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

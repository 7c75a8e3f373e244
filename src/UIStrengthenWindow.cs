/*
 * Window wrapper for the strengthening screen. SetData must be called before showing, because
 * onShow builds a new content from the stored equipment. Hiding destroys the content and runs the
 * hide callback.
 */
using UnityEngine;

public class UIStrengthenWindow : UIWindowController {
	
	public const string path = "UILocal/UIStrengthen";
	private UIStrengthen content;
	private UIPanel panel;

	private EquipmentData m_EquipmentData;
	private System.Action m_HideAction;

	public void SetData(EquipmentData data, System.Action hideAction) {
		m_EquipmentData = data;
		m_HideAction = hideAction;
	}
	

	protected override void onShow() {
		if (content == null) {
			var load = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
			if (load != null) {
				content = load.GetComponent<UIStrengthen>();
			}
			if (content != null) {
				panel = content.GetComponent<UIPanel>();
				// Init receives whatever SetData stored last; a content is built only while none
				// exists.
				content.Init(m_EquipmentData);
			}
		}
	}

	protected override void onHide() {
		if (content != null) {
			Destroy();
			// The callback runs only when content existed, and it is dropped afterwards so a later
			// hide does not run it again.
			if (m_HideAction != null) {
				m_HideAction();
				m_HideAction = null;
			}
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

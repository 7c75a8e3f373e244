/*
 * Equipment strengthening screen with three slots: the base equipment, a strengthening item chosen
 * from the bag, and a preview copy showing the outcome. Choosing an item builds the preview
 * according to the item's vice type. Strengthen then copies the preview onto the base (for type A
 * only on a random success), uses up one item, saves, and plays a clip. When the clip ends, the
 * slots are redrawn and m_AniPlaying is released. m_TempItem holds the data behind each slot,
 * indexed by ContentType.
 */
using UnityEngine;

public class UIStrengthen : MonoBehaviour {

	private enum ContentType {
		Base,
		Item,
		Result,
		/// <summary>
		/// Count only sizes the arrays and is not a slot.
		/// </summary>
		Count,
	}

	[SerializeField] private UIButton[] m_UIButton;
	[SerializeField] private UIEquipmentContent[] m_UIEquipmentContent = new UIEquipmentContent[(int)ContentType.Count];
	/// <summary>
	/// The Base entry is the real equipment and is changed in place. The Result entry is a separate
	/// copy made in Init and used as the preview.
	/// </summary>
	private Item[] m_TempItem = new Item[(int)ContentType.Count];
	/// <summary>
	/// While true, Strengthen and Close are ignored.
	/// </summary>
	private bool m_AniPlaying = false;
	private UIAnimation m_UIAnimation;
	/// <summary>
	/// Index 0 is the success clip and 1 the failure clip. Index 3 plays for vice type B and index
	/// 2 for type C.
	/// </summary>
	private readonly string[] m_ClipNames = new string[] {
		"UIstrengthen_success",
		"UIstrengthen_fail",
		"UIstrengthen_Transcend_Scroll",
		"UIstrengthen_Zero_Sandglass",
	};
	private const string m_BeginClipName = "UIstrengthen_";
	private const int BaseIndex = (int)ContentType.Base;
	private const int ItemIndex = (int)ContentType.Item;
	private const int ResultIndex = (int)ContentType.Result;

	public void Init(EquipmentData data) {
		m_UIAnimation = UIAnimation.Get(gameObject);

		for (int i = 0; i < (int)ContentType.Count; i++) {
			ContentType type = (ContentType)i;
			switch (type) {
			case ContentType.Base:
				m_TempItem[i] = data;
				m_UIEquipmentContent[i].SetData(data);
				break;
			case ContentType.Item:
				// The item slot starts empty. Clicking it opens the bag filtered to strengthening
				// items.
				m_UIEquipmentContent[i].SetData(null, () => {
					UIManager uiManager = Singleton<UIManager>.Instance;
					UIItemBagWindow window = UIManager.Window<UIItemBagWindow>();
					Bag.UseItemType use = Bag.UseItemType.Default;
					use.m_UseType = Bag.UseType.Item;
					use.m_ItemType = ItemType.Strengthen;
					window.SetData((Item item) => {
						EquipmentData baseData = (EquipmentData)m_TempItem[BaseIndex];
						ItemData itemData = (ItemData)item;
						EquipmentData resultData = (EquipmentData)m_TempItem[ResultIndex];
						ItemData.ViceType vice = itemData.UseViceType;
						bool hideC = false;
						// Type A is refused for Special or fully strengthened equipment. Otherwise
						// the preview is set from the base with the item's StrengthenValue, and
						// the C skill is hidden in the preview when the base lacks it.
						if (vice == ItemData.ViceType.A) {
							if (baseData.Special) {
								YesModalViewWindow.ShowPopup(Localization.Get("UnableStrengthen"));
								return;
							}
							if (baseData.IsMaxStrengthen) {
								YesModalViewWindow.ShowPopup(Localization.Get("IsMaxStrengthen"));
								return;
							}
							resultData.SetStrengthen(baseData, itemData.StrengthenValue);
							bool isC = baseData.HaveSkillC();
							if (!isC) {
								hideC = true;
							}
						} else if (vice == ItemData.ViceType.B) {
							resultData.ReturnToZero(baseData);
						} else if (vice == ItemData.ViceType.C) {
							resultData.StrengthenMaxUp(baseData);
						}

						// The chosen item is stored only after the checks pass, so a refused pick
						// keeps the earlier selection.
						m_TempItem[ItemIndex] = item;
						m_UIEquipmentContent[ItemIndex].SetData(item);
						m_UIEquipmentContent[ResultIndex].SetData(resultData, hideC);
						uiManager.HideWindow<UIItemBagWindow>();
					}, use);
					uiManager.ShowWindow<UIItemBagWindow>(UILayerType.Guide);
				});
				break;
			case ContentType.Result:
				// A copy lets the preview change without touching the base until Strengthen
				// commits it.
				EquipmentData ed = new EquipmentData(data);
				m_TempItem[i] = ed;
				m_UIEquipmentContent[i].SetData(ed);
				break;
			}
		}
		m_UIButton[0].onClick.Add(new EventDelegate(Strengthen));
		m_UIButton[1].onClick.Add(new EventDelegate(Close));
	}

	private void Strengthen() {
		// Nothing happens with no item chosen or while a clip is playing.
		if (m_TempItem[ItemIndex] == null || m_AniPlaying) {
			return;
		}
		EquipmentData baseEqi = (EquipmentData)m_TempItem[BaseIndex];
		ItemData item = (ItemData)m_TempItem[ItemIndex];
		ItemData.ViceType vice = item.UseViceType;
		// The maximum check blocks only type A, but Special equipment blocks every type.
		if (baseEqi.IsMaxStrengthen && vice == ItemData.ViceType.A) {
			YesModalViewWindow.ShowPopup(Localization.Get("IsMaxStrengthen"));
			return;
		}
		if (baseEqi.Special) {
			YesModalViewWindow.ShowPopup(Localization.Get("UnableStrengthen"));
			return;
		}

		m_AniPlaying = true;
		EquipmentData resultEqi = (EquipmentData)m_TempItem[ResultIndex];
		SaveData save = DataManager.GetSaveData();
		bool hideSkillC = false;
		bool success = true;
		string clipName = string.Empty;
		if (vice == ItemData.ViceType.A) {
			bool unlock = save.GetUnlock(SaveData.UnlockType.StrengthenUp);
			// For example, a StrengthenChance of 60 with StrengthenUp unlocked gives (60 + 10) *
			// 0.01 = 0.7, and the attempt succeeds when 0.7 >= Random.value. A chance of 100 or
			// more always succeeds.
			float chance = (item.StrengthenChance + (unlock ? 10 : 0)) * 0.01f;

			success = chance >= UnityEngine.Random.value;
			if (success) {
				baseEqi.SetData(resultEqi);
				clipName = m_ClipNames[0];
			} else {
				baseEqi.Strengthen += 1;
				clipName = m_ClipNames[1];
			}
			bool isHaveC = baseEqi.HaveSkillC();
			if (!isHaveC) {
				hideSkillC = true;
			}
		} else {
			// Types B and C always apply the preview.
			baseEqi.SetData(resultEqi);
			if (vice == ItemData.ViceType.B) {
				clipName = m_ClipNames[3];
			} else {
				clipName = m_ClipNames[2];
			}
		}
		// The slots are redrawn only when the clip finishes, but the data is saved before the clip
		// starts.
		System.Action update = () => {
			m_UIEquipmentContent[BaseIndex].SetData(baseEqi);
			m_UIEquipmentContent[ResultIndex].SetData(resultEqi, hideSkillC);
			m_AniPlaying = false;
		};

		--item.Amount;
		// When the last item is used, it is removed from the save, the slot is emptied and the
		// preview is reset to match the base. Otherwise the preview is rebuilt from the updated
		// base for types A and C so another attempt can follow.
		if (item.Amount == 0) {
			save.RemoveItem(item);
			m_TempItem[ItemIndex] = null;

			update += () => {
				m_UIEquipmentContent[ItemIndex].SetEmpty();
			};
			resultEqi.SetData(baseEqi);
		} else {
			update += () => {
				m_UIEquipmentContent[ItemIndex].SetData(item);
			};
			if (vice == ItemData.ViceType.A) {
				resultEqi.SetStrengthen(baseEqi, item.StrengthenValue);
			} else if (vice == ItemData.ViceType.C) {
				resultEqi.StrengthenMaxUp(baseEqi);
			}
			save.UpdateItemSave(item);
		}

		save.UpdateEquipmentSave(baseEqi);
		DataManager.Save();
		TimerManager time = Singleton<TimerManager>.Instance;
		// The result sound plays after one second of real time, separate from the clip's length.
		time.AddRealTimeEvent(1, () => {
			AudioManager am = Singleton<AudioManager>.Instance;
			if (success) {
				am.Play("UI_success", AudioManager.CategoryType.UI, PlayAudioOptions.None);
			} else {
				am.Play("UI_fail", AudioManager.CategoryType.UI, PlayAudioOptions.None);
			}
		});
		m_UIAnimation.PlayAnimationClip(clipName, () => {
			update();
		});
	}

	/// <summary>
	/// Closing is blocked until the clip callback clears m_AniPlaying.
	/// </summary>
	private void Close() {
		if (m_AniPlaying) {
			return;
		}
		Singleton<UIManager>.Instance.HideWindow<UIStrengthenWindow>();
	}
}

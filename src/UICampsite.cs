/*
 * Builds the campsite screen from the save's set-off logs. Each non-empty log fills the explore
 * slot with the same index, and clicking that slot opens the fighting window for that log. Slot 3
 * is added only when the save reports a mercenary that is not out exploring. Otherwise slot 3 is
 * hidden, and if no log slot was filled a message asks for a new mercenary. Init parks every slot
 * first, so it can be run again.
 */
using UnityEngine;

/// <summary>
/// <para>
/// 扎營地
/// </para>
/// </summary>
public class UICampsite : MonoBehaviour
{
    [SerializeField]
    private UIExplore[] m_UIExplore;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIButton m_Past;
    [SerializeField]
    private GameObject m_NoMercenaryObj;
    [SerializeField]
    private UILabel m_NoMercenaryLabel;

    /// <summary>
    /// Holds the UIButton of each log slot, looked up on first use.
    /// </summary>
    private UIButton[] m_ExploreButton = new UIButton[3];

    private Transform m_Transform;
    private readonly Vector2 m_MoveOut = new Vector2(2000f, 0f);

    public void Init()
    {
        if (m_Transform == null)
        {
            m_Transform = transform;
        }

        MoveOut();

        SaveData save = DataManager.GetSaveData();
        SetOffLog[] logs = save.GetSetOffLog;
        bool last = save.HaveNotExploreMercenary();
        Transform grid = m_Grid.transform;
        bool addBut = false;
        m_NoMercenaryObj.SetActive(false);
        for (int i = 0, max = logs.Length; i < max; i++)
        {
            if (m_ExploreButton[i] == null)
            {
                m_ExploreButton[i] = m_UIExplore[i].GetComponent<UIButton>();
            }

            SetOffLog log = logs[i];
            if (log != null && !log.IsNull)
            {
                m_UIExplore[i].transform.parent = grid;
                m_UIExplore[i].Init(save, log);
                // Cleared before the handler is added, so repeated Init calls leave one handler
                // per slot.
                m_ExploreButton[i].onClick.Clear();
                m_ExploreButton[i].onClick.Add(new EventDelegate(
                    () =>
                    {
                        UIFightingWindow window = UIManager.Window<UIFightingWindow>();
                        // The closure captures this pass's log, so each slot opens its own log.
                        window.m_SetOffLogAction = () => { return log; };
                        Singleton<UIManager>.Instance.ShowWindow<UIFightingWindow>(UILayerType.None);
                    }));
                addBut = true;
            }

            // 是否加入 最後一個按鈕
            if (i == max - 1)     // 最後一個Index
            {
                // This check runs inside the loop on its last pass, so slot 3 is handled only when
                // there is at least one log entry.
                UIExplore explore = m_UIExplore[3];
                if (last)
                {
                    explore.transform.parent = grid;
                    explore.Init(save, null);
                }
                else
                {
                    UIExploreSetOff exploreSetOff = (UIExploreSetOff)explore;
                    exploreSetOff.ToggleMoveOut();

                    if (!addBut)
                    {
                        m_NoMercenaryObj.SetActive(true);
                        m_NoMercenaryLabel.text = Localization.Get("NewMercenaryFirst");
                    }
                }
            }
        }
        m_Grid.Reposition();

        // The count check stops repeated Init calls from stacking Past handlers.
        if (m_Past.onClick.Count == 0)
        {
            m_Past.onClick.Add(new EventDelegate(Past));
        }
    }

    private void Past()
    {
        Singleton<UIManager>.Instance.ShowWindow<UICombatRecordWindow>(UILayerType.None);
    }

    /// <summary>
    /// 全部出發者移開
    /// </summary>
    private void MoveOut()
    {
        for (int i = 0, max = m_UIExplore.Length; i < max; i++)
        {
            Transform tra = m_UIExplore[i].transform;
            // Reparenting to this view takes the slots out of the grid before Reposition, so only
            // slots added back later are laid out.
            tra.parent = m_Transform;
            tra.localPosition = m_MoveOut;
        }
    }
}

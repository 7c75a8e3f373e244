/*
 * Shows the drops of one set-off log as pooled rows. Buttons select every row, clear every row, or
 * close and collect through the save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDrop : MonoBehaviour
{
    [SerializeField]
    private UIPanel m_UIPanel;
    [SerializeField]
    private UIGrid m_UIGrid;
    [SerializeField]
    private UIButton[] m_UIButtons;

    /// <summary>
    /// Button roles are fixed by position in m_UIButtons: 0 closes and collects, 1 chooses all, 2
    /// cancels all.
    /// </summary>
    private UIButton CloseAndCollect { get { return m_UIButtons[0]; } }
    private UIButton ChooseAll { get { return m_UIButtons[1]; } }
    private UIButton CancelAll { get { return m_UIButtons[2]; } }

    private List<UIDropContent> m_UIDropContent = new List<UIDropContent>(32);

    public void Init(SetOffLog datas)
    {
        Transform grid = m_UIGrid.transform;

        Item[] list = datas.DropData;
        if(list != null)
        {
            // Sorts the log's DropData array in place, by drop type and then by Number. The
            // weights make the type dominate: a type difference gives ±1000 whatever the numbers,
            // and within one type the result is ±100 or 0.
            Array.Sort(list,
                (x, y) =>
                {
                    return x.GetDropType.CompareTo(y.GetDropType) * 1000
                    + x.Number.CompareTo(y.Number) * 100;
                });

            for (int i = 0, max = list.Length; i < max; i++)
            {
                Item data = list[i];
                UIDropContent content = GetPool<UIDropContent>.Get(32);
                content.transform.parent = grid;
                content.SetData(data, false);
                m_UIDropContent.Add(content);
            }

            m_UIGrid.Reposition();

            GameObject obj = m_UIGrid.gameObject;
            obj.SetActive(false);
            obj.SetActive(true);
        }

        CloseAndCollect.onClick.Add(new EventDelegate(
           ()=>{ OnClick(datas); }));
        ChooseAll.onClick.Add(new EventDelegate(OnChooseAll));
        CancelAll.onClick.Add(new EventDelegate(OnCancelAll));
    }

    public void OnClick(SetOffLog datas)
    {
        SaveData save = DataManager.GetSaveData();
        // The save receives the log together with the row list, which holds each row's selection
        // state.
        save.ReturnUpgrade(datas, m_UIDropContent);

        Singleton<UIManager>.Instance.ShowWindow<UICampsiteWindow>(UILayerType.None);
    }

    private void OnChooseAll()
    {
        for (int i = 0, max = m_UIDropContent.Count; i < max; i++)
        {
            m_UIDropContent[i].OnSelected();
        }
    }

    private void OnCancelAll()
    {
        for (int i = 0, max = m_UIDropContent.Count; i < max; i++)
        {
            m_UIDropContent[i].OnCancel();
        }
    }

    public void ReturnToPool()
    {
        for (int i = 0, max = m_UIDropContent.Count; i < max; i++)
        {
            m_UIDropContent[i].ReturnToPool();
        }
    }

    public void SetDepth(int value)
    {
        m_UIPanel.depth = value;
    }
}

/*
 * ScriptableObject asset holding the item table. It is loaded from Resources at "Item/ItemData" on
 * first access and kept in a static field. Editor helpers add a blank item with a generated ID or
 * remove an existing one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物品屬性
/// </summary>
public class ItemDataObject : ScriptableObject
{
    /// <summary>
    /// 物品物件
    /// </summary>
    private static ItemDataObject instance = null;

    /// <summary>
    /// 物品資料表
    /// </summary>
    [SerializeField]
    private List<ItemData> m_ItemData = new List<ItemData>();

    public static readonly string FolderName = "Item";
    public static readonly string Path = FolderName + "/ItemData";

    /// <summary>
    /// 物品資料物件
    /// </summary>
    public static ItemDataObject Instance
    {
        get
        {
            if (instance == null)
            {
                // If the asset is missing, instance stays null and the load is tried again on the
                // next access.
                instance = Resources.Load<ItemDataObject>(Path);
            }

            return instance;
        }
    }

    /// <summary>
    /// 取得物品資料表
    /// </summary>
    public List<ItemData> GetItemData
    {
        get { return m_ItemData; }
    }

    #region Editor
    /// <summary>
    /// 加入資料
    /// </summary>
    public void AddData()
    {
        ItemData Data = new ItemData();
        // The folder name is passed to RandomId for the new entry's ID.
        Data.RandomId(FolderName, false);

        m_ItemData.Add(Data);
    }

    /// <summary>
    /// 移除資料
    /// </summary>
    public void RemoveData(ItemData data)
    {
        // An item not in the list is ignored.
        if (m_ItemData.Contains(data))
        {
            m_ItemData.Remove(data);
        }
    }
    #endregion
}

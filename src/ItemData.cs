/*
 * Serializable item record that is edited and stored in the item data asset and exposed through
 * the Item interface. Its setters clamp values: amount and price to at least 0, enhancement chance
 * to 0 through 100, and enhancement value to at least 1. The copy constructors build a separate
 * item from a shared template. ItemSave keeps only an ID and an amount, and GetItem rebuilds a
 * full item by finding the template through DataManager.FindIDObject and copying it with that
 * amount.
 */
using System;
using UnityEngine;


/// <summary>
/// 物品資料
/// </summary>
[Serializable]
public class ItemData : GenerateID, Item
{
    /// <summary>
    /// 編號
    /// </summary>
    [SerializeField]
    private int m_Number = 0;

    /// <summary>
    /// 類型
    /// </summary>
    [SerializeField]
    private ItemType m_ItemType = 0;

    /// <summary>
    /// 副類型
    /// </summary>
    [SerializeField]
    private ViceType m_ViceType = ViceType.A;

    /// <summary>
    ///  強化機率
    /// </summary>
    [SerializeField]
    private int m_StrengthenChance = 0;

    /// <summary>
    /// 數量
    /// </summary>
    [SerializeField]
    private int m_Amount = 0;

    /// <summary>
    /// 名稱
    /// </summary>
    [SerializeField]
    private string m_Name = string.Empty;

    /// <summary>
    /// 圖片檔名
    /// </summary>
    [SerializeField]
    private string m_Icon = string.Empty;

    /// <summary>
    /// 價格
    /// </summary>
    [SerializeField]
    private int m_Price = 10;

    /// <summary>
    /// 增加裝備強化次數
    /// </summary>
    [SerializeField]
    private int m_StrengthenValue = 1;

    /// <summary>
    /// 副類型
    /// </summary>
    public enum ViceType
    {
        /// <summary>
        /// 藥水
        /// </summary>
        A,

        /// <summary>
        /// 強化石
        /// </summary>
        B,

        /// <summary>
        /// 強卷
        /// </summary>
        C,
    }

    /// <summary>
    /// Used by ItemDataObject.AddData to create a blank entry.
    /// </summary>
    public ItemData()
    {
    }

    public ItemData(ItemData data)
    {
        SetData(data);
    }

    /// <summary>
    /// The amount is applied after SetData, because SetData leaves Amount untouched. A negative
    /// amount becomes 0.
    /// </summary>
    public ItemData(ItemData data, int amount)
    {
        SetData(data);
        Amount = amount;
    }

    /// <summary>
    /// Copies go through the property setters, so the clamps apply again. Amount is not copied, so
    /// a copy made with only a template starts at 0.
    /// </summary>
    public void SetData(ItemData data)
    {
        ID = data.ID;
        Number = data.Number;
        IconName = data.IconName;
        // The raw name key is copied, not the translated Name, so the copy still localizes through
        // Localization.Get.
        SetName(data.OriName);
        Type = data.Type;
        UseViceType = data.UseViceType;
        Price = data.Price;
        StrengthenChance = data.StrengthenChance;
        StrengthenValue = data.StrengthenValue;
    }

    /// <summary>
    /// 物品編號
    /// </summary>
    public int Number
    {
        get { return m_Number; }
        set { m_Number = value; }
    }

    /// <summary>
    /// 強化次數
    /// </summary>
    public int StrengthenNumber { get { return 0; } }

    /// <summary>
    /// 強化技能A
    /// </summary>
    public string SkillA { get { return string.Empty; } }

    /// <summary>
    /// 強化技能B
    /// </summary>
    public string SkillB { get { return string.Empty; } }

    /// <summary>
    /// 名稱
    /// </summary>
    public string Name
    {
        get
        {
            // m_Name is stored as a localization key. OriName returns it untranslated.
            return Localization.Get(m_Name, true);
        }
    }
    
    /// <summary>
    /// 名稱
    /// </summary>
    public override string GetName
    {
        get
        {
            return Name;
        }
    }

    /// <summary>
    /// 未翻譯的名稱
    /// </summary>
    public string OriName
    {
        get { return m_Name; }
    }

    public void SetName(string name)
    {
        m_Name = name;
    }

    /// <summary>
    /// 圖片資料
    /// </summary>
    public string IconName
    {
        get { return m_Icon; }
        set { m_Icon = value; }
    }

    /// <summary>
    /// 拿取圖片
    /// </summary>
    public Texture IconTexture
    {
        get
        {
            // The icon is loaded from the "Texture/Icon/" folder through DataManager's texture
            // cache. An empty icon name gives null without a load.
            return DataManager.GetTexture(TextureType.Icon, m_Icon);
        }
    }

    /// <summary>
    /// 持有數量
    /// </summary>
    public int Amount
    {
        get { return m_Amount; }
        set
        {
            m_Amount = value;

            // Negative counts clamp to zero: setting -3 stores 0.
            if (m_Amount < 0)
            {
                m_Amount = 0;
            }
        }
    }

    /// <summary>
    /// 取得該物件類型
    /// </summary>
    public DropType GetDropType
    {
        // Every ItemData reports the Item drop type.
        get { return DropType.Item; }
    }

    /// <summary>
    /// 物品類型
    /// </summary>
    public ItemType Type
    {
        get { return m_ItemType; }
        set { m_ItemType = value; }
    }

    /// <summary>
    /// 副類型
    /// </summary>
    public ViceType UseViceType
    {
        get { return m_ViceType; }
        set { m_ViceType = value; }
    }

    /// <summary>
    /// 物品售價
    /// </summary>
    public int Price
    {
        get { return m_Price; }
        set
        {
            m_Price = value;

            if (m_Price < 0)
            {
                m_Price = 0;
            }
        }
    }

    /// <summary>
    /// 強化卷強化機率
    /// </summary>
    public int StrengthenChance
    {
        get { return m_StrengthenChance; }
        set
        {
            m_StrengthenChance = value;
            // The value is treated as a percentage: 150 is stored as 100, and -5 as 0.
            if (m_StrengthenChance < 0)
            {
                m_StrengthenChance = 0;
            }
            else if (m_StrengthenChance > 100)
            {
                m_StrengthenChance = 100;
            }
        }
    }

    /// <summary>
    /// 結晶數值
    /// </summary>
    public int StrengthenValue
    {
        get { return m_StrengthenValue; }
        set
        {
            m_StrengthenValue = value;
            // The minimum is 1: setting 0 stores 1.
            if (m_StrengthenValue < 1)
            {
                m_StrengthenValue = 1;
            }
        }
    }
}

/// <summary>
/// 物品存檔
/// </summary>
[Serializable]
public struct ItemSave
{
    /// <summary>
    /// 物品ID
    /// </summary>
    public string m_ID;

    /// <summary>
    /// 物品數量
    /// </summary>
    public int m_Amount;

    /// <summary>
    /// Default has a null ID and amount 0, so GetItem on it returns null.
    /// </summary>
    public static readonly ItemSave Default = new ItemSave();

    /// <summary>
    /// 設定資料
    /// </summary>
    public ItemSave SetData(ItemData data)
    {
        // The filled value is returned so the call can be chained. Called on the readonly Default,
        // it fills a temporary copy and leaves Default unchanged.
        this.m_ID = data.ID;
        this.m_Amount = data.Amount;
        return this;
    }

    public ItemData GetItem()
    {
        ItemData result = null;
        // An unknown or null ID returns null. Otherwise a new ItemData is built from the shared
        // template with the saved amount, so changing the result does not touch the template.
        ID id = DataManager.FindIDObject(m_ID);
        if (id != null)
        {
            result = new ItemData((ItemData)id, m_Amount);
        }
        return result;
    }
}

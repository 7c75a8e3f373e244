/*
 * Fills a panel of labels and an icon from an item, treating equipment and plain items
 * differently. For equipment, SetData writes the value, requirements colored against the stored
 * mercenary, strengthen progress, up to three skills and a rarity color. For plain items it clears
 * those fields and may show a description. Subclasses override SetData and call it first, and
 * Clear drops the stored references. Requirements are compared only against a mercenary stored
 * through the overload that takes one.
 */
using UnityEngine;


public class UIEquipmentBase : MonoBehaviour
{
	/// <summary>
	/// Order matches the m_UILabel array; Count is the number of slots.
	/// </summary>
	protected enum UILabelType
	{
		Name,
		Value,
		Require,
		Strengthen,
		Price,
		Amount,
		Skill1,
		Skill2,
		Skill3,
		Narrative,
        Count,
	}

	[SerializeField]
	UILabel[] m_UILabel;

	[SerializeField]
	UITexture m_Icon;

	Mercenary m_Mercenary;
	Item m_Item;
	
	/// <summary>
	/// The skill labels run from Skill1 up to, but not including, Narrative, which gives three.
	/// </summary>
	const int m_SkillStartIndex = (int)UILabelType.Skill1;

	const int m_SkillEndIndex = (int)UILabelType.Narrative;

    protected Item GetItem
    {
        get
        {
            return m_Item;
        }
    }

	public EquipmentData GetDropEquipment
	{
		get
		{
			var item = GetItem;

            if( item != null )
            {
                // Null when there is no item or the item is not equipment, so callers can test the
                // drop kind.
                return item.GetDropType == DropType.Equipment ? (EquipmentData)item : null;
            }
            
            return null;
		}
	}

	public ItemData GetDropItem
	{
		get
		{
			var item = GetItem;

            if( item != null )
            {
                return item.GetDropType == DropType.Item ? (ItemData)item : null;
            }

			return null;
		}
	}

	public Mercenary GetMercenary
	{
		get
		{
			return m_Mercenary;
		}
	}

	protected void SetUILabel( UILabelType type, string value )
	{
		var label = GetUILabel( type );

		if( label != null )
		{
			label.text = value;
		}
	}

	protected UILabel GetUILabel( UILabelType type )
	{

		var num = (int)type;

		// Out-of-range or unassigned slots yield null, so prefabs may omit labels.
		if( num >= m_UILabel.Length || m_UILabel[num] == null )
		{
			return null;
		}

		return m_UILabel[num];
	}

	public void SetData( EquipmentData data, Mercenary mercenary )
	{
		// The mercenary is stored first because the requirement colors read it during SetData.
		m_Mercenary = mercenary;
		SetData( data, false );
	}

	public virtual void SetData( Item data, bool hideSkillC = false )
	{
		m_Item = data;

		// Null data clears every label and hides the icon, and m_Item ends up null.
		if( data == null )
		{
			SetEmpty();

			return;
		}

		SetUILabel( UILabelType.Price, data.Price.ToString() );

		IconTexture( data.IconTexture );

		if( data.GetDropType == DropType.Equipment )
		{
			EquipmentData equipmentData = (EquipmentData)data;

			string str = string.Empty;

			string val = string.Empty;

			SetUILabel( UILabelType.Name, data.Name );
			SetUILabel( UILabelType.Narrative, string.Empty );

			// Accessories match neither branch and get an empty value line.
			if( equipmentData.Type == EquipmentType.Weapon )
			{
				str = Localization.Get( equipmentData.AttackType.ToString(), true );

				val = string.Format( "{0}{1}:{2}", str, Localization.Get( "Attack", true ), equipmentData.Value );
			}
			else if( equipmentData.Type == EquipmentType.Armor )
			{
				val = string.Format( "{0}:{1}", Localization.Get( "Defense", true ), equipmentData.Value );
			}
			
			SetUILabel( UILabelType.Value, val );

			str = string.Empty;
			
			var mer = GetMercenary;
            
			int lv = equipmentData.Level;

            string changeColorFront = "[FF0000]";
            string changeColorBack = "[-]";

            ValueData require = equipmentData.GetValue( ValueType.Require );

			ValueData.ValueForLoop( ( DefaultValueType type ) =>
			{
				int gage = require.GetValueData( type );

                // Zero requirements are omitted from the line.
                if( gage != 0 )
                {
                    bool below = false;

                    if( mer != null )
                    {
                        // A requirement turns red when the mercenary's stat is below it. For
                        // example, a Str requirement of 30 against Str 25 gives "[FF0000]Str:30[-]
                        // " with the localized name. Without a mercenary nothing is colored.
                        below = gage > mer.GetValueData( type );
                    }

                    str += string.Format( "{2}{0}:{1}{3} ", Localization.Get( type.ToString(), true ), gage, below ? changeColorFront : string.Empty, below ? changeColorBack : string.Empty );
                }
			});

            bool lvBelow = false;

            if( mer != null )
            {
                lvBelow = lv > mer.Level;
            }

			string text = string.Format( "{1}Lv:{0}{2}", lv, lvBelow ? changeColorFront : string.Empty, lvBelow ? changeColorBack : string.Empty );

			SetUILabel( UILabelType.Require, string.Format( "{0}:{1} {2}", Localization.Get( "Require", true ), text, str ) );

			// Accessories show no strengthen progress.
			if( equipmentData.Type != EquipmentType.Accessory )
			{
				str = string.Format( "{0}:{1}/{2}", Localization.Get( "Strengthen", true ), equipmentData.Strengthen, equipmentData.StrengthenMax );
			}
			else
			{
				str = string.Empty;
			}
		
			SetUILabel( UILabelType.Strengthen, str );

			var skillData = equipmentData.SkillData;
			
			int skillMax = skillData.Length;

			for( int i = m_SkillStartIndex; i < m_SkillEndIndex; i++ )
			{
				var type = (UILabelType)i;

				var extraVal = string.Empty;

				// Labels Skill1 to Skill3 map by offset to SkillClass values 0 to 2.
				var skillClass = (SkillClass)( i - m_SkillStartIndex );

				var skill = equipmentData.GetSkillData( skillClass );

				// Slots past the skill array, or with null or empty skills, get an empty label.
				if( i - m_SkillStartIndex < skillMax && skill != null && !skill.IsNull )
				{
                    // With hideSkillC, a level 1 class C skill shows as "???".
                    if( skillClass == SkillClass.C && skill.Level == 1 && hideSkillC )
                    {
                        extraVal = "???";
                    }
                    else
                    {
                        string rateText = string.Empty;

                        if( skill.InitiativeSkill )
                        {
                            rateText = string.Format( "({0}%)", skill.TypeValue );
                        }

                        extraVal = string.Format( "{0} Lv:{1}{2}", skill.Name, skill.Level, rateText );
                    }
				}

				SetUILabel( type, extraVal );
			}


			var nameUILabel = GetUILabel( UILabelType.Name );

			EquipmentRare rare;

            int strengthenNum = equipmentData.StrengthenNumber;

            // The rarity color comes from the strengthen number. For example, 10 is below 15 but
            // at least 7, so it is Blue. The color goes to both the name label and the icon.
            if( strengthenNum >= 20 )
            {
                rare = EquipmentRare.Red;
            }
            else if( strengthenNum >= 15 )
            {
                rare = EquipmentRare.Orange;
            }
            else if( strengthenNum >= 7 )
            {
                rare = EquipmentRare.Blue;
            }
            else if( strengthenNum >= 3 )
            {
                rare = EquipmentRare.Green;
            }
            else
            {
                rare = EquipmentRare.White;
            }

			var col = EquipmentDataObject.GetColor( rare );

			nameUILabel.color = col;

			m_Icon.color = col;
		}
		else if( data.GetDropType == DropType.Item )
		{
			ItemData itemData = (ItemData)data;

			string empty = string.Empty;

			string str = empty;

			SetUILabel( UILabelType.Value, empty );
			SetUILabel( UILabelType.Require, empty );
			SetUILabel( UILabelType.Strengthen, empty );
			SetUILabel( UILabelType.Narrative, empty );
			// Sell items get no description; other items use the key made of OriName plus "_L".
			if( itemData.Type != ItemType.Sell )
            {
                str = Localization.Get( string.Format( "{0}_L", itemData.OriName ), true );
                SetUILabel( UILabelType.Narrative, str );
            }

			for( int i = m_SkillStartIndex; i < m_SkillEndIndex; i++ )
			{
				var type = (UILabelType)i;

				SetUILabel( type, empty );
			}

			UILabel name = GetUILabel( UILabelType.Name );
			
			// Items reset the name and icon to white, clearing any rarity color left from
			// equipment.
			name.color = Color.white;
			m_Icon.color = Color.white;
		}
	}

	void IconTexture( Texture texture )
	{
		var icon = m_Icon;

		if( icon == null )
			return;
		
		// A null texture hides the icon through alpha and leaves the old texture assigned.
		if( texture != null )
		{
			icon.mainTexture = texture;
			icon.alpha = 1;
			
		}
		else
		{
			icon.alpha = 0f;
		}
	}

    public void SetEmpty()
    {
        IconTexture( null );

        // Only text is cleared here; label and icon colors stay as they were.
        for( int i = 0; i < (int)UILabelType.Count; i++ )
        {
            var type = (UILabelType)i;
            SetUILabel( type, string.Empty );
        }
    }

    public virtual void Clear()
    {
        m_Item = null;
        m_Mercenary = null;
    }
}

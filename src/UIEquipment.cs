/*
 * Displays one mercenary's equipment slots, stats, attack and defense values, and lets unspent
 * stat points be allotted through a pop-up menu. Init pulls the mercenary from the supplied
 * delegate, fills each slot and label, and wires the point menu buttons. Confirming the menu
 * applies the points, calls Init again to redraw, and saves.
 */
using UnityEngine;


public class UIEquipment : MonoBehaviour
{
	/// <summary>
	/// Order matches the slots of m_UILabel.
	/// </summary>
	enum StringType
	{
		Name,
		Hp,
		Str,
		Int,
		Dex,
		Luk,
		Point,
		Attack,
		NearDefense,
		FarDefense,
		MagDefense,
	}

	[SerializeField]
	UIEquipmentBody[] m_UIEquipmentContent;

	[SerializeField]
	UILabel[] m_UILabel;

	[SerializeField]
	UIButton m_UsePointButton;

	[SerializeField]
	GameObject m_UsePointMenu;

	[SerializeField]
	UILabel[] m_PointMenuLabel;

	[SerializeField]
	UIButton[] m_PointMenuButton;

	[SerializeField]
	UnitImage m_UnitImage;

	void SetString( StringType type, string value )
	{
		var num = (int)type;

		// Missing or unassigned labels are skipped silently.
		if( m_UILabel.Length > num && m_UILabel[num] != null )
		{
			// Stat labels get a localized prefix; name, attack and defense strings arrive already
			// formatted.
			if( type != StringType.Name &&
				type != StringType.Attack && 
				type != StringType.NearDefense &&
				type != StringType.FarDefense &&
				type != StringType.MagDefense )
			{
				value = string.Format( "{0}:{1}", Localization.Get( type.ToString(), true ), value );
			}

			m_UILabel[num].text = value;
		}
	}

	UsePoint m_UsePoint;

    [SerializeField]
    GameObject m_ExpeditionMessage;
    
	public void SetPointMenuDepth( int depth )
	{
		var up = m_UsePointMenu.GetComponent<UIPanel>();
        
        if( up != null )
        {
            up.depth = depth;
        }
    }

	public void Init( UIEquipmentWindow.GetMercenary action )
	{
		var mercenary = action();

		for( int i = 0, iMax = m_UIEquipmentContent.Length; i < iMax; i++ )
		{
			// Slot i shows mercenary.Equipment[i], so the slot array must follow the mercenary's
			// equipment order.
			m_UIEquipmentContent[i].SetData( mercenary.Equipment[i], mercenary );
		}

		{
			string name = string.Empty;

			name = string.Format( "{0} Lv:{1}", mercenary.Name, mercenary.Level );
			SetString( StringType.Name, name );

			int value = 0;
			int extraValue = 0;

			value = mercenary.HpValue( out extraValue );

			SetString( StringType.Hp, string.Format( "{0}{1}", value, ExtraTxt( extraValue ) ) );
			SetString( StringType.Str, mercenary.Str.ToString() );
			SetString( StringType.Int, mercenary.Int.ToString() );
			SetString( StringType.Dex, mercenary.Dex.ToString() );
			SetString( StringType.Luk, string.Format( "{0}{1}", mercenary.Luk, ExtraTxt( mercenary.LukValue() ) ) );

			// The attack type returned by AttackPower, plus "ATK", forms the localization key for
			// the attack label.
			var attackType = mercenary.AttackPower( out value, out extraValue ) + "ATK";

			name = string.Format( "{0}:{1}{2}", Localization.Get( attackType, true ), value, ExtraTxt( extraValue ) );
			SetString( StringType.Attack, name );

			for( int i = 0; i < 3; i++ )
			{
				var defType = DefaultValueType.Str;
				var type = StringType.Str;
				string defText = string.Empty;
				
				if( i == 0 )
				{
					defType = DefaultValueType.NearDef;
					type = StringType.NearDefense;
					defText = Localization.Get( "Skill11", true );
				}
				else if( i == 1 )
				{
					defType = DefaultValueType.FarDef;
					type = StringType.FarDefense;
					defText = Localization.Get( "Skill12", true );
				}
				else if( i == 2 )
				{
					defType = DefaultValueType.MagDef;
					type = StringType.MagDefense;
					defText = Localization.Get( "Skill13", true );
				}

				value = mercenary.DefValue( defType, out extraValue );
				
				name = string.Format( "{0}:{1}{2}", defText, value, ExtraTxt( extraValue ) );
				SetString( type, name );
			}
		
			int point = mercenary.Point;

			SetString( StringType.Point, point.ToString() );

			var explore = mercenary.Explore;
			// The point button is hidden while the mercenary is exploring or has no points.
			if( explore || point == 0 )
            {
                m_UsePointButton.gameObject.SetActive( false );
            }
            else if( point > 0 && m_UsePointButton.onClick.Count == 0 )
            {
                m_UsePoint = UsePoint.Zero;
            
                m_UsePoint.Reset( point );

                UpdatePointMenu();

                for( int i = 0; i < 4; i++ )
                {
                    // Button pairs 0 to 7 cover DefaultValueType 1 to 4, minus then plus; button 8
                    // confirms and button 9 cancels.
                    var type = (DefaultValueType)( i + 1 );

                    m_PointMenuButton[i + i].onClick.Add( new EventDelegate( delegate { m_UsePoint.AddAndSub( type, UsePoint.UseType.Subtraction ); UpdatePointMenu(); } ) );
                    m_PointMenuButton[i + i + 1].onClick.Add( new EventDelegate( delegate { m_UsePoint.AddAndSub( type, UsePoint.UseType.Addition ); UpdatePointMenu(); } ) );
                }

                m_PointMenuButton[8].onClick.Add( new EventDelegate( delegate {

                    // Points are applied only if some were allotted; the menu then resets to the
                    // remaining points and the screen redraws and saves. The menu closes either
                    // way.
                    if( m_UsePoint.Total() > 0 )
                    {
                        mercenary.UsePoint( m_UsePoint );
                        m_UsePoint.Reset( mercenary.Point );
                        UpdatePointMenu();
                        Init( () => { return mercenary; } );
                        DataManager.Save();
                    }
                    m_UsePointMenu.SetActive( false );

                } ) );

                m_PointMenuButton[9].onClick.Add( new EventDelegate( delegate {

                    m_UsePointMenu.SetActive( false );

                } ) );

                m_UsePointButton.onClick.Add( new EventDelegate( delegate {

                    m_UsePointMenu.SetActive( true );

                } ) );
            }
            
            // The expedition message shows whenever the mercenary is exploring.
            m_ExpeditionMessage.SetActive( explore );
        }

        m_UnitImage.Clear();
        m_UnitImage.SetData( mercenary );
	}

	string ExtraTxt( int value )
	{
		string str = string.Empty;
		
		if( value != 0 )
		{
			// A nonzero bonus becomes a green-tagged suffix, for example 15 gives
			// "+[00ff00]15[-]"; zero gives nothing.
			str = string.Format( "+[00ff00]{0}[-]", value );
		}

		return str;
	}

	void UpdatePointMenu()
	{
		// Label 0 shows the remaining points; labels 1 to 4 show the allotted Str, Int, Dex and
		// Luk.
		m_PointMenuLabel[0].text = m_UsePoint.Point.ToString();
		m_PointMenuLabel[1].text = m_UsePoint.Str.ToString();
		m_PointMenuLabel[2].text = m_UsePoint.Int.ToString();
		m_PointMenuLabel[3].text = m_UsePoint.Dex.ToString();
		m_PointMenuLabel[4].text = m_UsePoint.Luk.ToString();
	}
	
	public void OnHide()
	{
		var uimanager = Singleton<UIManager>.Instance;

		uimanager.ShowWindow<UITeamWindow>();
	}
}

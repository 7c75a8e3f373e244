/*
 * Lets the player roll a new mercenary, add points to Str, Int, Dex and Luk, pick a contract
 * length, and hire for the resulting price. Show fills the base values and resets the added
 * points. The plus and minus buttons change m_ShowPlusValue and call UpdateUI, which rebuilds the
 * point total, Hp bonus, sliders and base price. UpdateMoney then multiplies that price by the
 * chosen contract's multiplier. Init must run once before Show, since it loads the save data and
 * wires the buttons and popup.
 */
using UnityEngine;

/// <summary>
/// データではなく傭兵の生成も行う
/// </summary>
public class UIEmployment : MonoBehaviour
{
	/// <summary>
	/// Number of stats, five, used to size the per-stat arrays indexed by ValType.
	/// </summary>
	const int ValCount = (int)ValType.Count;

	enum ValType
	{
		Hp,
		Str,
		Int,
		Dex,
		Luk,
		Count,
	}

	enum UseType
	{
		Addition,
		Subtraction
	}

	[SerializeField]
	UISlider[] m_UISlider = new UISlider[ValCount];

	[SerializeField]
	UILabel[] m_Value = new UILabel[ValCount];

	[SerializeField]
	UILabel[] m_PlusValue = new UILabel[ValCount];

	[SerializeField]
	UILabel[] m_ExtraLabel;

	string Name
	{
		get
		{
			return m_ExtraLabel[0].text;
		}
		set
		{
			m_ExtraLabel[0].text = value;
		}
	}

	string Career
	{
		get
		{
			return m_ExtraLabel[1].text;
		}
		set
		{
			m_ExtraLabel[1].text = value;
		}
	}

	string Time
	{
		get
		{
			return m_ExtraLabel[2].text;
		}
		set
		{
			m_ExtraLabel[2].text = value;
		}
	}

	string MoneyAlgorithm
	{
		get
		{
			return m_ExtraLabel[3].text;
		}
		set
		{
			m_ExtraLabel[3].text = value;
		}
	}

	UILabel MoneyTotalLabel
	{
		get
		{
			return m_ExtraLabel[4];
		}
	}

	string UsePoint
	{
		get
		{
			return m_ExtraLabel[6].text;
		}
		set
		{
			m_ExtraLabel[6].text = value;
		}
	}

	string MoneyTotal
	{
		get
		{
			return MoneyTotalLabel.text;
		}
		set
		{
			MoneyTotalLabel.text = value;
		}
	}

	[SerializeField]
	UIButton m_Employment;

	[SerializeField]
	UIPopupList m_UIPopupList;

	/// <summary>
	/// Two buttons per stat except Hp, minus then plus, giving eight entries.
	/// </summary>
	[SerializeField]
	GameObject[] m_AddAndSub = new GameObject[( (int)ValType.Count - 1 ) * 2];

	int m_Money = 0;
	int m_MoneyTotal = 0;

	int m_TotalPoint = 0;

	const int m_PointMoney = 1000;
	const int m_DiscountMoney = 800;
	const int m_ReStartMoney = 200;

	#region 酒場時間
	/// <summary>
	/// Contract price multipliers, matched by index with the option keys below.
	/// </summary>
	static readonly int[] m_Multiple = new int[]{ 1, 3, 10, };

	static readonly string[] m_MultipleText = new string[]{ "7day", "14day", "Indefinite", };

	readonly int m_MultipleCount = m_MultipleText.Length;
	#endregion

	[SerializeField]
	UnitImage m_UnitImage;

	SaveData m_Save;

	UnitBase m_NewMercenary;

	/// <summary>
	/// Points added to each stat, indexed by ValType; the Hp slot stays zero because no button
	/// targets it.
	/// </summary>
	readonly int[] m_ShowPlusValue = new int[(int)ValType.Count];

	int MaxValue
	{
		get
		{
			return m_Save.MaxValue;
		}
	}

	int MaxHpValue
	{
		get
		{
			return UnitBase.ConvertHp( MaxValue );
		}
	}

	string MultipleText( int index )
	{
		// An out-of-range index gives an empty string instead of throwing.
		if( index >= m_MultipleCount )
		{
            return string.Empty;
		}

		return Localization.Get( m_MultipleText[index], true );
	}

	public void Init()
	{
		// Starts hidden until the owning window shows it.
		gameObject.SetActive( false );

		m_Save = DataManager.GetSaveData();

		m_Employment.onClick.Add( new EventDelegate( Employment ) );

		for( int i = 0; i < m_MultipleCount; i++ )
		{
			m_UIPopupList.AddItem( MultipleText( i ) );
		}

		m_UIPopupList.onChange.Add( new EventDelegate( delegate{
				Time = m_UIPopupList.value;
				UpdateMoney();
			}
		) );

		var cc = Singleton<CountingControlManager>.Instance;

		for( int i = 0, iMax = m_AddAndSub.Length / 2; i < iMax; i++ )
		{
			// Pair i drives ValType i + 1, so pair 0 is Str and pair 3 is Luk.
			var type = ( ValType )( i + 1 );//Hpは無し

			cc.AddEvent( m_AddAndSub[i * 2], ()=> { AddAndSub( UseType.Subtraction, type ); } );
			cc.AddEvent( m_AddAndSub[i * 2 + 1], ()=> { AddAndSub( UseType.Addition, type ); } );
		}

		// The first option starts selected, so the multiplier starts at 1.
		var t = MultipleText( 0 );

		m_UIPopupList.value = t;
		Time = t;
	}

	void AddAndSub( UseType useType, ValType valType )
	{
		int num = (int)valType;

		int value = m_ShowPlusValue[num];

		bool add = useType == UseType.Addition;

		if( add )
		{
			// Additions stop once the points added across all stats reach MaxValue.
			if( m_TotalPoint >= MaxValue )
				return;

			// The base value is read back from its label, so Show must have filled it. For
			// example, with MaxValue 10, base 7 and 2 added, 9 is below 10 and the added count
			// rises to 3.
			value += int.Parse( m_Value[num].text );

			if( value < MaxValue )
			{
				m_ShowPlusValue[num]++;
			}
		}
		else
		{
			// Subtraction never takes the added count below zero.
			if( value > 0 )
			{
				m_ShowPlusValue[num]--;
			}
		}

		UpdateUI();
	}

	void UpdateUI()
	{
		// The total is rebuilt from scratch on every call rather than adjusted.
		m_TotalPoint = 0;

		for( int i = 0; i < ValCount; i++ )
		{
			var type = (ValType)i;

			if( type == ValType.Hp )
				continue;

			var label = GetRef( type, m_PlusValue );

			var val = m_ShowPlusValue[i];

			m_TotalPoint += val;

			label.text = string.Format( "+{0}", val );

			var slider = GetRef( type, m_UISlider );

			var showVal = int.Parse( GetRef( type, m_Value ).text );

			// The slider shows base plus added points as a fraction of MaxValue.
			slider.value = ( showVal + val ) / (float)MaxValue;
		}

		// Hp has no buttons of its own; its bonus comes from all added points through ConvertHp
		// and is scaled against MaxHpValue.
		int hp = UnitBase.ConvertHp( m_ShowPlusValue );

		GetRef( ValType.Hp, m_PlusValue ).text = string.Format( "+{0}", hp );
		
		GetRef( ValType.Hp, m_UISlider ).value = ( float.Parse( GetRef( ValType.Hp, m_Value ).text ) + hp ) / MaxHpValue;

		bool unlock = m_Save.GetUnlock( SaveData.UnlockType.Discount );

		// For example, 4 points cost 4000, or 3200 once Discount is unlocked.
		m_Money = m_TotalPoint * ( unlock ? m_DiscountMoney : m_PointMoney );

		UpdateMoney();
	}

	void UpdateMoney()
	{
		int multiple = Multiple();
		// For example, 3000 on the third option gives 30000.
		m_MoneyTotal = m_Money * multiple;

		MoneyAlgorithm = string.Format( "{0}x{1}:", m_Money, multiple );
		MoneyTotal = string.Format( "={0}", m_MoneyTotal );

		int spareMoney = m_Save.Money;

		// The total turns red when saved money cannot cover it; Employment checks the money again
		// on its own.
		if( spareMoney >= m_MoneyTotal )
		{
			MoneyTotalLabel.color = Color.white;
		}
		else
		{
			MoneyTotalLabel.color = Color.red;
		}
	}

	public void ReStart()
	{
		Show();
	}

	public void Show()
	{
		// Each call rolls a fresh mercenary; a null result leaves the previous display untouched.
		m_NewMercenary = m_Save.NewMercenary();

		if( m_NewMercenary == null )
			return;

		Name = m_NewMercenary.Name;

		UsePoint = string.Format( "{0}{1}", Localization.Get( "usepoint", true ), m_Save.MaxValue );

		ResetValue();

		for( int i = 0; i < ValCount; i++ )
		{
			var type = (ValType)i;

			// Index i is cast straight to DefaultValueType, so both enums must list the stats in
			// the same order.
			int val = m_NewMercenary.GetValueData( (DefaultValueType)i );

			float maxVal = MaxValue;

			if( type == ValType.Hp )
			{
				// Hp uses the converted value and its own maximum instead of the raw stat.
				val = m_NewMercenary.ConvertHp();
				maxVal = MaxHpValue;
			}

			var label = GetRef( type, m_Value );

			label.text = val.ToString();

			var slider = GetRef( type, m_UISlider );

			slider.value = val / maxVal;
		}

		// Money is refreshed with zero points, so the label shows 0 times the current multiplier.
		UpdateMoney();

		m_UnitImage.SetData( m_NewMercenary );
	}

	void ResetValue()
	{
		for( int i = 0; i < ValCount; i++ )
		{
			var type = (ValType)i;

			m_ShowPlusValue[i] = 0;

			var label = GetRef( type, m_PlusValue );

			label.text = "+0";
		}

		m_Money = m_MoneyTotal = m_TotalPoint = 0;
	}

	/// <summary>
	/// 倍数獲得
	/// </summary>
	int Multiple()
	{
		var num = 0;

		for( int i = 0 ; i < m_MultipleCount; i++ )
		{
			var popMulText = m_UIPopupList.value;
			
			var mulText = MultipleText( i );
			
			if( popMulText == mulText )
			{
				// If the popup text matches no option, index 0 stays and the multiplier is 1.
				num = i;
				break;
			}
		}

		return m_Multiple[num];
	}

	/// <summary>
	/// 加入日数取得
	/// </summary>
	int EmploymentDays
	{
		get
		{
			// Maps the multiplier back to its index: 0 gives 7 days, 1 gives 14, and the third
			// option, keyed Indefinite, gives 0.
			int num = System.Array.IndexOf( m_Multiple, Multiple() );

			if( num < 2 )
			{
				return 7 * ( num + 1 );
			}

            return 0;
		}
	}

	/// <summary>
	/// 傭兵加入
	/// </summary>
	void Employment()
	{
		if( !HaveMoney( m_MoneyTotal ) )
		{
			YesModalViewWindow.ShowPopup( Localization.Get( "NoMoney", true ) );

			return;
		}

		// Money is deducted before the mercenary is added, and the save is written only after the
		// added points are applied.
		m_Save.AddMoney( -m_MoneyTotal );

		var mercenary = m_Save.AddMercenary( m_NewMercenary, EmploymentDays );

		mercenary.UseValue( m_ShowPlusValue );

		DataManager.Save();

		var manager = Singleton<UIManager>.Instance;

		manager.ShowWindow<UITeamWindow>();
	}

	bool HaveMoney( int contrast )
	{
		int money = m_Save.Money;

		return money >= contrast;
	}

	T GetRef<T>( ValType type, T[] array )
	{
		// Count is not a real stat, so it yields default instead of indexing the array.
		if( type == ValType.Count )
		{
			return default( T );
		}

		return array[(int)type];
	}

	public void RetrneButton()
	{
		var manager = Singleton<UIManager>.Instance;

		manager.ShowWindow<UITeamWindow>();
	}
}

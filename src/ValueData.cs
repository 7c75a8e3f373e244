/*
 * Stores a unit's numeric values in one serialized int array indexed by DefaultValueType, with a
 * property for each value that clamps negatives to 0. ValueForLoop walks the enum from 0 up to
 * Count, optionally skipping listed types or stopping early, and other code uses it to copy or
 * reset every value.
 */
using UnityEngine;
using System;

[Serializable]
public class ValueData : GenerateID
{
	/// <summary>
	/// One slot for each DefaultValueType below Count.
	/// </summary>
	[SerializeField] protected int[] m_ValueData = new int[(int)DefaultValueType.Count];
	
	public int GetValueData(DefaultValueType type)
	{
		// A null array reads as 0 for every type.
		return (m_ValueData != null) ? m_ValueData [(int)type] : 0;
	}
	
	public void SetValueData(DefaultValueType type, int value)
	{
		// Allocated lazily so a null array from deserialization can still be written.
		if (m_ValueData == null) {
			m_ValueData = new int[(int)DefaultValueType.Count];
		}
		
		// Every stored value is at least 0.
		if (value < 0) {
			value = 0;
		}
		
		m_ValueData [(int)type] = value;
	}

	public void ResetValue ()
	{
		ValueForLoop(type =>{ 
			SetValueData(type, 0);
		});
	}

	public virtual int Hp {
		get { return GetValueData(DefaultValueType.Hp); }
		protected set{ SetValueData(DefaultValueType.Hp, value); } 
	}
	public virtual int Str {
		get { return GetValueData(DefaultValueType.Str); }
		set{ SetValueData(DefaultValueType.Str, CheckLessThanZero(value)); } 
	}
	public virtual int Int {
		get { return GetValueData(DefaultValueType.Int); }
		set{ SetValueData(DefaultValueType.Int, CheckLessThanZero(value)); } 
	}
	public virtual int Dex {
		get { return GetValueData(DefaultValueType.Dex); }
		set{ SetValueData(DefaultValueType.Dex, CheckLessThanZero(value)); } 
	}
	public virtual int Luk {
		get { return GetValueData(DefaultValueType.Luk); }
		set{ SetValueData(DefaultValueType.Luk, CheckLessThanZero(value)); } 
	}
	public virtual int NearDef {
		get { return GetValueData(DefaultValueType.NearDef); }
		protected set{ SetValueData(DefaultValueType.NearDef, CheckLessThanZero(value)); } 
	}
	public virtual int MagDef {
		get { return GetValueData(DefaultValueType.MagDef); }
		protected set{ SetValueData(DefaultValueType.MagDef, CheckLessThanZero(value)); } 
	}
	public virtual int FarDef {
		get { return GetValueData(DefaultValueType.FarDef); }
		protected set{ SetValueData(DefaultValueType.FarDef, CheckLessThanZero(value)); } 
	}



	private int CheckLessThanZero (int value) {
		if (value < 0)
			value = 0;
		return value; 
	}

	/// <summary>
	/// Visits every type from 0 to Count - 1 except those listed in skip; a null action just walks
	/// the types.
	/// </summary>
	public static void ValueForLoop(Action<DefaultValueType> action, params DefaultValueType[] skip )
	{
		for (int i = 0, len = (int)DefaultValueType.Count; i < len; ++i)
		{
			var type = (DefaultValueType)i;
			bool skipped = false;
			for (int j = 0, jLen = skip.Length; j < jLen; ++j)
			{
				if( skip[j] == type )
				{
					skipped = true;
					break;
				}
			}
			if( skipped == true )
				continue;
			
			if( action != null )
			{
				action(type);
			}
		}
	}

	/// <summary>
	/// Stops before useRange, so passing Count covers every type.
	/// </summary>
	public static void ValueForLoop(Action<DefaultValueType> action, DefaultValueType useRange)
	{
		ValueForLoop (action, null, useRange);
	}

	public static void ValueForLoop(Action<DefaultValueType> action)
	{
		ValueForLoop (action, null, DefaultValueType.Count);
	}

	public static void ValueForLoop(Action<DefaultValueType, int> action, ValueData data)
	{
		ValueForLoop (null, action, DefaultValueType.Count, data);
	}

	/// <summary>
	/// action2 receives each type along with data's value for it, so data must be non-null whenever
	/// action2 is given.
	/// </summary>
	static void ValueForLoop(Action<DefaultValueType> action, Action<DefaultValueType, int> action2, DefaultValueType useRange, ValueData data = null)
	{		
		for (int i = 0, len = (int)useRange; i < len; ++i)
		{
			var type = (DefaultValueType)i;
			
			if( action != null )
			{
				action(type);
			}
			if( action2 != null )
			{
				action2(type, data.GetValueData(type));
			}
		}
	}

	/// <summary>
	/// ValueData has no name of its own; UnitBase overrides this.
	/// </summary>
	public override string GetName {
		get {
			return string.Empty;
		}
	}
}

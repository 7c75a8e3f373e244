/*
 * Shows a unit sprite with an optional weapon overlay and tracks whether its last animation was a
 * death clip. The SetData overloads fill the textures from a mercenary, from explicit village
 * textures, from a stat object or from a boss texture, each through SetMainTexture, which sizes
 * the widget to the texture. A special weapon spawns an effect object under the weapon, and Clear
 * destroys it along with the textures.
 */
using UnityEngine;
using System;

public class UnitImage : ScenesObject{

	public enum AnimationType
	{
		player_in,
		player_run,
		player_waiting,
		player_dead,
		monster01_dead,
		monster02_dead,
		monster03_dead,
		player_victory,
	}
	public enum StatusType
	{
		Normal,
		Dead
	}

	protected override string File{get{ return typeof(UnitImage).FullName; }}

	[SerializeField] UITexture m_Unit;
	[SerializeField] UITexture m_Weapon;

	public Transform UnitTransform { get { return m_Unit.transform; } }

	StatusType m_StatusType;
	public StatusType Type
	{
		get{ return m_StatusType; }
	}

	GameObject m_SpecialWeaponSfx;

	public void PlayAnimation(AnimationType type, Action onFinish)
	{
		PlayAnimation(type, onFinish, null);
	}
	public void PlayAnimation(AnimationType type, Action onFinish, Action<BreakUpdate> onUpdate)
	{
		// The four death clips mark the image Dead; every other clip, victory included, resets it
		// to Normal.
		if( type == AnimationType.player_dead ||
		    type == AnimationType.monster01_dead ||
		    type == AnimationType.monster02_dead ||
		    type == AnimationType.monster03_dead )
		{
			m_StatusType = StatusType.Dead;
		}
		else
		{
			m_StatusType = StatusType.Normal;
		}
		// The enum member's name is the clip name passed to the base player.
		var breakUpdate = PlayAnimation(type.ToString(), onFinish);

		// Gives the caller the handle returned by the base player.
		if( onUpdate != null )
		{
			onUpdate.Invoke(breakUpdate);
		}
	}

	// 기존 용병 정보
	public void SetData(Mercenary mercenary)
	{
		if( mercenary == null)
			return;
		if( m_Animation != null )
		{
			// Resets the animation root so a previous pose does not offset the new unit.
			var transform = m_Animation.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		var mercenaryTexture = mercenary.ImageTexture;
		// Without a mercenary texture, the weapon is left as it was.
		if( mercenaryTexture == null )
			return;
		
		SetMainTexture(m_Unit, mercenaryTexture);

		Texture weaponTexture;
		PaperDoll.TransformRecord transformRecord;
		bool special;
		if( mercenary.GetWeaponTexture(out weaponTexture, out transformRecord, out special) )
		{
			SetMainTexture(m_Weapon, weaponTexture);
			if( special )
			{
				m_SpecialWeaponSfx = DataManager.GetSpecialWeaponSfx(weaponTexture.name, m_Weapon.gameObject );
			}
			if( transformRecord != null )
				transformRecord.UseTransformRecord(m_Weapon.transform);
		}
		else
		{
			// With no weapon, the texture is cleared and made fully transparent; SetMainTexture
			// later restores alpha 1.
			m_Weapon.mainTexture = null;
			m_Weapon.alpha = 0f;
		}
	}

	// 마을에서 용병 정보
	public void SetData(Texture mercenary, Texture weapon, PaperDoll.TransformRecord tran, bool isSpecial)
	{
		SetMainTexture(m_Unit, mercenary);
		SetMainTexture(m_Weapon, weapon);
		if( isSpecial )
		{
			m_SpecialWeaponSfx = DataManager.GetSpecialWeaponSfx(weapon.name, m_Weapon.gameObject );
		}
		if( tran != null )
			tran.UseTransformRecord(m_Weapon.transform);
	}

	// 기존 전투 스킬, 일반 몬스터
	public void SetData(ValueBase valueBase)
	{
		if( valueBase == null )
			return;
		string imageName = valueBase.ImageName;
		// Anything that is not a UnitBase is looked up as an enemy texture.
		bool isMonster = !(valueBase is UnitBase);
		TextureType type = isMonster ? TextureType.Enemy : TextureType.Mercenary;
		var texture = DataManager.GetTexture(type, imageName);
		if( texture == null )
			return;
		SetMainTexture(m_Unit, texture);
	}

	// 보스 전투 스킬
	public void SetData(Texture texture)
	{
		if( texture != null )
			SetMainTexture(m_Unit, texture);
	}

	public override void SetDepth ( int value ){
		m_Unit.depth = value;
		// Keeps the weapon one depth below the unit so NGUI draws the unit over it.
		m_Weapon.depth = value - 1;
	}

	void SetMainTexture(UITexture uiTexture, Texture texture)
	{
		// A null texture leaves the widget's current image in place.
		if( texture == null )
			return;
		uiTexture.alpha = 1f;
		uiTexture.mainTexture = texture;
		// Sizes the widget to the texture's own pixel size.
		uiTexture.width = texture.width;
		uiTexture.height = texture.height;
	}

	public override void Clear ()
	{
		base.Clear ();
		m_StatusType = StatusType.Normal;
		m_Unit.mainTexture = null;
		m_Weapon.mainTexture = null;
		// Destroys the effect spawned for a special weapon so it does not outlive this image.
		if( m_SpecialWeaponSfx != null )
		{
			Destroy(m_SpecialWeaponSfx);
			m_SpecialWeaponSfx = null;
		}
	}
}

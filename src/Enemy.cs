/*
 * Battle opponent built from template data plus one level table row and one drop table row.
 * SetData stores the drop row, copies the template, adds the level row's values on top and then
 * pins MaxHp to the resulting Hp. Exp and DropItem later read those stored rows to give the
 * reward: experience from level and drop experience, and at most one item per roll.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy : UnitBase {
    private LevelData m_LevelData;
    private DropData m_DropData;
    private int m_Number;

    public Enemy() { }

    public override string Name {
        get {
            return base.Name + (m_Number != 0 ? m_Number.ToString() : string.Empty);
        }
    }

    /// <summary>
    /// A number of 0 means no suffix in Name, so negative numbers are clamped to 0 and never show.
    /// </summary>
    public void SetNumber(int number) {
        m_Number = number;
        if (m_Number < 0) {
            m_Number = 0;
        }
    }

    public Texture ImageTexture {
        get { return DataManager.GetTexture(TextureType.Enemy, ImageName); }
    }

    public int Level {
        get { return m_LevelData != null ? m_LevelData.Level : 0; }
    }

    public int Exp {
        get {
            int dropExp = m_DropData != null ? m_DropData.Exp : 0;
            float level = Level;
            // Example with level 5 and drop experience 10: 5*5*0.1 = 2.5, plus 10*(1+0.5) = 15,
            // gives 17.5, which floors to 17. With no level row and no drop row the result is 0.
            float exp = level * level * 0.1f + (dropExp * (1 + 0.1f * level));
            return Mathf.FloorToInt(exp);
        }
    }

    public override AttackType AttackType {
        get {
            return base.AttackType;
        }
        set {
            base.AttackType = value;
            int hatred = 0;
            // Hatred follows the attack type (Near 60, Far 35, Mag 20), and any other type sets it
            // to 0.
            if (AttackType == AttackType.Near) {
                hatred = 60;
            }
            else if (AttackType == AttackType.Far) {
                hatred = 35;
            }
            else if(AttackType == AttackType.Mag) {
                hatred = 20;
            }

            Hatred = hatred;
        }
    }

    public void SetData(UnitBase baseData, LevelData levelData, DropData dropData, UseSkill useSkill) {
        m_DropData = dropData;
        SetData(baseData);
        SetLevelData(levelData);
        // Runs after the level values are added, so MaxHp includes the level bonus.
        MaxHp = Hp;
        if (!useSkill.IsNull()) {
            AddInitiativeSkill(useSkill);
        }
        if (dropData == null) {
            Debug.LogWarning(Name + " DropData is null");
        }
    }

    private void SetLevelData(LevelData data) {
        // A null row keeps the previous level row and values, and skips ActionCostReset.
        if (data == null) {
            return;
        }
        m_LevelData = data;
        // The level row's values add to the template's values, one value type at a time.
        ValueData.ValueForLoop((type) => {
            int value = GetValueData(type);
            value += m_LevelData.GetValueData(type);
            SetValueData(type, value);
        });

        ActionCostReset();
    }

    public Item DropItem() {
        if (m_DropData == null || m_DropData.GetItem == null) {
            return null;
        }

        // Chance is a percentage, so 30 drops when Random.value is at most 0.3 and 100 always
        // passes. Equipment from GenerateEqui is tried first, and a plain item is generated only
        // if that returns null.
        if ((m_DropData.Chance * 0.01f) >= Random.value) {
            Item equi = m_DropData.GenerateEqui(0);
            if (equi == null) {
                equi = m_DropData.GenerateItem();
            }
            return equi;
        }

        return null;
    }

}

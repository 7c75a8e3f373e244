/*
 * Drop table row that adds experience to EventItem. The Exp setter ignores negative values, and
 * SetData copies Exp, Chance, DataID and the strengthen range from another row.
 */
using System;

[Serializable]
public class DropData : EventItem {
    [UnityEngine.SerializeField]
    private int m_Exp;

    public DropData(string id) 
        : base (id) { }

    public void SetData(DropData data) {
        Exp = data.Exp;
        Chance = data.Chance;
        DataID = data.DataID;
        StrengthenMax = data.StrengthenMax;
        StrengthenMin = data.StrengthenMin;
    }

    public int Exp {
        get { return m_Exp; }
        set {
            if (value >= 0) {
                m_Exp = value;
            }
        }
    }
}

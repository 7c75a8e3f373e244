/*
 * Serializable value set tagged with a level number that starts at 1.
 */
using System;

[Serializable]
public class LevelData : ValueData {

    [UnityEngine.SerializeField] private int m_Level = 1;

    public LevelData() { }

    public virtual int Level {
        get { return m_Level; }
        set { m_Level = value; }
    }
}

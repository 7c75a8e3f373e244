/*
 * Stores transform records for the weapons of one texture as two parallel lists, where the same
 * index holds a weapon id and its record. Every add and remove changes both lists together. Add
 * refuses empty or repeated ids, so each id maps to one record. Lookups by id go through IndexOf,
 * and lookups by position return empty and null when out of range.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PaperDoll
{
    [SerializeField]
    private string m_TextureName = string.Empty;
    [SerializeField]
    private List<string> m_WeaponID = new List<string>(64);
    [SerializeField]
    private List<TransformRecord> m_TransformRecord = new List<TransformRecord>(64);

    public PaperDoll(string textureName)
    {
        this.TextureName = textureName;
    }

    public int Count
    {
        get { return m_WeaponID.Count; }
    }

    public string TextureName
    {
        get { return m_TextureName; }
        private set { m_TextureName = value; }
    }

    public int IndexOf(string id)
    {
        return m_WeaponID.IndexOf(id);
    }

    public bool TryGetValue(string id, out TransformRecord trans)
    {
        trans = null;
        bool haveRecord = false;
        // An empty id, or one not present, leaves trans null and returns false.
        if (!string.IsNullOrEmpty(id) && m_WeaponID.Contains(id))
        {
            haveRecord = true;
            int index = IndexOf(id);
            trans = m_TransformRecord[index];
        }
        return haveRecord;
    }

    public TransformRecord Get(string id)
    {
        TransformRecord data = null;
        int index = IndexOf(id);
        // An unknown id gives IndexOf -1, so null is returned.
        if (index != -1)
        {
            data = m_TransformRecord[index];
        }
        return data;
    }

    public void Get(int index, out string id)
    {
        TransformRecord record;
        Get(index, out id, out record);
    }

    public void Get(int index, out string id, out TransformRecord trans)
    {
        id = string.Empty;
        trans = null;
        // Out of range yields an empty id and a null record rather than throwing.
        if (index < 0 || index >= m_WeaponID.Count)
        {
            return;
        }
        id = m_WeaponID[index];
        trans = m_TransformRecord[index];
    }

    public void Add(string id)
    {
        //重複
        if (string.IsNullOrEmpty(id) || m_WeaponID.Contains(id))
        {
            return;
        }
        // A fresh record starts at position zero, scale one and identity rotation.
        Add(id, new TransformRecord());
    }

    public void Add(string id, TransformRecord trans)
    {
        //重複
        if (string.IsNullOrEmpty(id) || m_WeaponID.Contains(id))
        {
            return;
        }
        m_WeaponID.Add(id);
        m_TransformRecord.Add(trans);
    }

    public void Remove(string id)
    {
        int index = IndexOf(id);
        if (index != -1)
        {
            m_WeaponID.RemoveAt(index);
            m_TransformRecord.RemoveAt(index);
        }
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= m_WeaponID.Count)
        {
            return;
        }
        m_WeaponID.RemoveAt(index);
        m_TransformRecord.RemoveAt(index);
    }

    public void SetTransform(string id, Vector2 pos, Vector2 size, Quaternion rot)
    {
        int index = IndexOf(id);
        if (index == -1) return;
        // TransformRecord is a class, so these assignments change the stored record in place.
        TransformRecord data = m_TransformRecord[index];

        data.m_WeaponPos = pos;
        data.m_WeaponSize = size;
        data.m_WeaponRot = rot;
    }

    [System.Serializable]
    public class TransformRecord
    {
        public Vector2 m_WeaponPos = Vector2.zero;
        public Vector2 m_WeaponSize = Vector2.one;
        public Quaternion m_WeaponRot = Quaternion.identity;

        public TransformRecord()
        {
        }

        public TransformRecord(Vector2 pos, Vector2 size, Quaternion rot)
        {
            this.m_WeaponPos = pos;
            this.m_WeaponSize = size;
            this.m_WeaponRot = rot;
        }

        public void UseTransformRecord(Transform tra)
        {
            if (tra == null)
            {
                return;
            }
            // Vector2 values convert to Vector3 with z set to 0, for position and scale alike.
            tra.localPosition = m_WeaponPos;
            tra.localScale = m_WeaponSize;
            tra.localRotation = m_WeaponRot;
        }
    }
}

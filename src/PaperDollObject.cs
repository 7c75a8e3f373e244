/*
 * Keeps two asset-backed tables. The first is a list of PaperDoll weapon layouts, one per texture
 * name and kept sorted by that name. The second is a list of DataNumber entries that tie a texture
 * or event object name to its TransformConversion. The Generate methods scan Resources and add a
 * default conversion for each name not yet listed, while the lookups scan by name. GetList filters
 * DataNumber by type into two reused buffers, so lists from TextureName and EventObjectName stay
 * valid only until the next GetList call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaperDollObject : ScriptableObject
{
    [SerializeField]
    List<PaperDoll> m_PaperDoll = new List<PaperDoll>();

    [SerializeField]
    List<DataNumber> m_DataNumber = new List<DataNumber>(64);

    /// <summary>
    /// Buffers handed out by GetList; each call clears and refills these same list instances.
    /// </summary>
    List<string> m_TempNameList = new List<string>(64);
    List<TransformConversion> m_TempTransformList = new List<TransformConversion>(64);

    public static readonly string FolderName = "PaperDoll";
    public static readonly string Path = FolderName + "/PaperDollData";
    static PaperDollObject instance = null;
    public static PaperDollObject Instance
    {
        get
        {
            if (instance == null)
            {
                // Loaded lazily from Resources at PaperDoll/PaperDollData; null if the asset is
                // absent, and retried on the next access.
                instance = Resources.Load<PaperDollObject>(Path);
            }
            return instance;
        }
    }

    public List<PaperDoll> PaperDollData
    {
        get { return m_PaperDoll; }
    }

    public List<string> TextureName(out List<TransformConversion> list)
    {
        return GetList(DataNumber.Type.TextureName, out list);
    }

    public List<string> EventObjectName(out List<TransformConversion> list)
    {
        return GetList(DataNumber.Type.EventObject, out list);
    }

    public List<DataNumber> GetDataNumber
    {
        get { return m_DataNumber; }
    }

    public PaperDoll.TransformRecord GetWeaponTransform(string textureName, string weaponID)
    {
        if (string.IsNullOrEmpty(textureName))
        {
            return null;
        }
        for (int i = 0, imax = m_PaperDoll.Count; i < imax; i++)
        {
            PaperDoll data = m_PaperDoll[i];
            if (data.TextureName == textureName)
            {
                // The first doll with this texture name answers, and a missing weapon gives null
                // without a warning. The warning below is only for an unknown texture.
                return data.Get(weaponID);
            }
        }
        Debug.LogWarning(string.Format("Can't find the [{0}] of the [{1}]", weaponID, textureName));
        return null;
    }

    List<string> GetList(DataNumber.Type type, out List<TransformConversion> list)
    {
        m_TempNameList.Clear();
        m_TempTransformList.Clear();
        // The out list and the returned list are the buffers themselves, so a caller holding them
        // sees them emptied by any later GetList, including the calls inside the Generate methods.
        list = m_TempTransformList;
        for (int i = 0, imax = m_DataNumber.Count; i < imax; i++)
        {
            DataNumber _data = m_DataNumber[i];
            // Names and conversions are added in step, so the same index in both buffers belongs
            // to one entry.
            if (_data.type == type)
            {
                m_TempNameList.Add(_data.name);
                m_TempTransformList.Add(_data.transformConversion);
            }
        }
        return m_TempNameList;
    }

    public void NewPaperDoll(string textureName)
    {
        if (string.IsNullOrEmpty(textureName))
        {
            return;
        }
        for (int i = 0, imax = m_PaperDoll.Count; i < imax; i++)
        {
            PaperDoll data = m_PaperDoll[i];
            if (data.TextureName == textureName)
            {
                return;
            }
        }
        PaperDoll _data = new PaperDoll(textureName);
        m_PaperDoll.Add(_data);
        // Re-sorting after each add keeps dolls ordered by texture name; string.CompareTo is
        // culture-sensitive.
        m_PaperDoll.Sort((PaperDoll x, PaperDoll y) =>
        {
            return x.TextureName.CompareTo(y.TextureName);
        });
    }

    public void RemoveData(PaperDoll data)
    {
        if (m_PaperDoll.Contains(data))
        {
            m_PaperDoll.Remove(data);
        }
    }

    public void GenerateTextureTransform()
    {
        // Casts 0 and 1 to TextureType and loads every texture in the folder
        // DataManager.TexturePath gives for each.
        for (int i = 0; i < 2; i++)
        {
            TextureType _type = (TextureType)i;
            Texture[] _textures = Resources.LoadAll<Texture>(DataManager.TexturePath(_type));
            List<TransformConversion> _conversion;
            // Known names are read once per pass, before that pass's additions, so names added in
            // the first pass are seen in the second.
            List<string> _list = GetList(DataNumber.Type.TextureName, out _conversion);
            for (int j = 0, jmax = _textures.Length; j < jmax; j++)
            {
                string _textureName = _textures[j].name;
                if (!_list.Contains(_textureName))
                {
                    TransformConversion _data = new TransformConversion();
                    DataNumber _number = new DataNumber();
                    _number.name = _textureName;
                    _number.type = DataNumber.Type.TextureName;
                    _number.transformConversion = _data;
                    m_DataNumber.Add(_number);
                }
            }
        }
    }

    public void GenerateEventObjectTransform()
    {
        EventObject[] _eveObj = Resources.LoadAll<EventObject>("Event");
        for (int i = 0, imax = _eveObj.Length; i < imax; i++)
        {
            string _name = _eveObj[i].name;
            List<TransformConversion> _conversion;
            // Refreshed for each object, so a name added earlier in this loop is already listed.
            List<string> _list = GetList(DataNumber.Type.EventObject, out _conversion);
            if (!_list.Contains(_name))
            {
                TransformConversion _data = new TransformConversion();
                DataNumber _number = new DataNumber();
                _number.name = _name;
                _number.type = DataNumber.Type.EventObject;
                _number.transformConversion = _data;
                m_DataNumber.Add(_number);
            }
        }
    }

    public TransformConversion GetTransformConversion(string name)
    {
        for (int i = 0, imax = m_DataNumber.Count; i < imax; i++)
        {
            DataNumber _data = m_DataNumber[i];
            // Matches on name alone, ignoring type, so a texture and an event object with the same
            // name resolve to whichever entry comes first.
            if (_data.name == name)
            {
                return _data.transformConversion;
            }
        }
        return null;
    }

    public TransformConversion GetTextureTransform(string textureName)
    {
        TransformConversion _data = GetTransformConversion(textureName);
        if (_data == null)
        {
            return null;
        }
        return _data;
    }

    public TransformConversion.ImageSize GetImageSize(string textureName)
    {
        TransformConversion _data = GetTransformConversion(textureName);
        if (_data == null)
        {
            // Unknown names fall back to size S.
            return TransformConversion.ImageSize.S;
        }
        return _data.ImageSizeValue;
    }

    public TransformConversion GetEventObjectTransform(string prefabName)
    {
        TransformConversion _data = GetTransformConversion(prefabName);
        if (_data == null)
        {
            return null;
        }
        return _data;
    }

    public void RemoveTransform(string name)
    {
        for (int i = 0, imax = m_DataNumber.Count; i < imax; i++)
        {
            DataNumber _data = m_DataNumber[i];
            if (_data.name == name)
            {
                // Only the first entry with this name is removed; break ends the loop right after
                // the list shifts.
                m_DataNumber.RemoveAt(i);
                break;
            }
        }
    }

    [Serializable]
    public class DataNumber
    {
        public enum Type
        {
            TextureName,
            EventObject
        }
        public Type type;
        public string name;
        public TransformConversion transformConversion;
    }
}

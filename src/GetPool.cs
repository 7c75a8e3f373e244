using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of list rows and scene actors of type T, each made from a view template whose root
/// carries T. Get(int) and Preload use "UILocal/Prefabs/" + the type's name; Get(PoolType, name,
/// int) keeps one pool per "PoolType/name". Free objects wait inactive under Fighting's pool object
/// (or a holder of its own before that exists). Get hands one out active, still under the holder,
/// for the caller to re-parent.
/// </summary>
public static class GetPool<T> where T : MonoBehaviour
{
    private const string m_TemplateFolder = "UILocal/Prefabs/";

    private static Dictionary<string, List<T>> m_Free = new Dictionary<string, List<T>>();
    /// <summary>
    /// The pool each object was made for, by instance id, so ReturnToPool puts it back there.
    /// </summary>
    private static Dictionary<int, string> m_PoolKeys = new Dictionary<int, string>();
    private static HashSet<string> m_Missing = new HashSet<string>();
    private static GameObject m_Holder;

    private static string DefaultKey
    {
        get
        {
            return m_TemplateFolder + typeof(T).Name;
        }
    }

    /// <summary>
    /// Makes objects until the type's own pool holds poolSize free ones.
    /// </summary>
    public static void Preload(int poolSize)
    {
        string key = DefaultKey;
        List<T> free = GetFree(key);
        free.RemoveAll((obj) => obj == null);
        Grow(key, poolSize - free.Count);
    }

    /// <summary>
    /// Takes a free object, making poolSize more when none is left; null when the template is
    /// missing.
    /// </summary>
    public static T Get(int poolSize)
    {
        return Take(DefaultKey, poolSize);
    }

    /// <summary>
    /// Same as Get(int) from the pool of the template Resources "type/prefabName".
    /// </summary>
    public static T Get(PoolType type, string prefabName, int poolSize)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return null;
        }
        return Take(type.ToString() + "/" + prefabName, poolSize);
    }

    /// <summary>
    /// Deactivates the object and keeps it under the holder; returning it twice keeps one entry.
    /// </summary>
    public static void ReturnToPool(T obj)
    {
        if (obj == null)
        {
            return;
        }

        string key;
        int id = obj.GetInstanceID();
        if (!m_PoolKeys.TryGetValue(id, out key))
        {
            // Made outside the pool: it joins the type's own pool.
            key = DefaultKey;
            m_PoolKeys[id] = key;
        }

        obj.gameObject.SetActive(false);
        Transform holder = Holder;
        if (obj.transform.parent != holder)
        {
            obj.transform.parent = holder;
        }

        List<T> free = GetFree(key);
        if (!free.Contains(obj))
        {
            free.Add(obj);
        }
    }

    private static T Take(string key, int poolSize)
    {
        List<T> free = GetFree(key);
        T obj = PopFree(free);
        if (obj == null)
        {
            Grow(key, Mathf.Max(1, poolSize));
            obj = PopFree(free);
        }
        if (obj == null)
        {
            return null;
        }

        Transform holder = Holder;
        if (obj.transform.parent != holder)
        {
            obj.transform.parent = holder;
        }
        obj.gameObject.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Takes the last free object, dropping entries destroyed while they were pooled.
    /// </summary>
    private static T PopFree(List<T> free)
    {
        while (free.Count > 0)
        {
            int last = free.Count - 1;
            T obj = free[last];
            free.RemoveAt(last);
            if (obj != null)
            {
                return obj;
            }
            if (!ReferenceEquals(obj, null))
            {
                m_PoolKeys.Remove(obj.GetInstanceID());
            }
        }
        return null;
    }

    private static void Grow(string key, int count)
    {
        if (count <= 0)
        {
            return;
        }

        GameObject template = GetTemplate(key);
        if (template == null)
        {
            return;
        }

        List<T> free = GetFree(key);
        Transform holder = Holder;
        for (int i = 0; i < count; i++)
        {
            GameObject go = Object.Instantiate(template, holder);
            go.name = template.name;
            T obj = go.GetComponent<T>();
            if (obj == null)
            {
                Debug.LogErrorFormat("GetPool: {0} has no {1} on its root", key, typeof(T).Name);
                Object.Destroy(go);
                return;
            }
            go.SetActive(false);
            m_PoolKeys[obj.GetInstanceID()] = key;
            free.Add(obj);
        }
    }

    private static GameObject GetTemplate(string key)
    {
        // Resources keeps each loaded template, so it is not cached here too.
        GameObject template = Resources.Load<GameObject>(key);
        if (template == null)
        {
            // Logged once per template; each later Get just returns null.
            if (m_Missing.Add(key))
            {
                Debug.LogErrorFormat("GetPool: template {0} not found", key);
            }
            return null;
        }
        return template;
    }

    private static List<T> GetFree(string key)
    {
        List<T> free;
        if (!m_Free.TryGetValue(key, out free))
        {
            free = new List<T>();
            m_Free.Add(key, free);
        }
        return free;
    }

    /// <summary>
    /// Fighting's pool object under the UI root once it exists, else a holder of this pool's own
    /// outside the UI, so pooled objects are never drawn.
    /// </summary>
    private static Transform Holder
    {
        get
        {
            GameObject pool = Fighting.PoolGameObject;
            if (pool != null)
            {
                return pool.transform;
            }

            if (m_Holder == null)
            {
                m_Holder = new GameObject("GetPool<" + typeof(T).Name + ">");
            }
            return m_Holder.transform;
        }
    }
}

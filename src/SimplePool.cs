using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed set of reusable components. Free ones wait under the inactive parent; GetObject hands one
/// out (null when all are in use) and ReturnToPool takes it back. Objects beyond the
/// capacity are given to the destroy callback instead of being kept.
/// </summary>
public class SimplePool<T> where T : Component
{
    private int m_Capacity;
    private GameObject m_InactiveParent;
    private Action<T> m_OnDestroy;
    /// <summary>
    /// Every object the pool owns, free or in use.
    /// </summary>
    private List<T> m_All;
    private Stack<T> m_Free;

    public SimplePool(int capacity, GameObject inactiveParent, Action<T> onDestroy)
    {
        m_Capacity = Mathf.Max(0, capacity);
        m_InactiveParent = inactiveParent;
        m_OnDestroy = onDestroy;
        m_All = new List<T>(m_Capacity);
        m_Free = new Stack<T>(m_Capacity);
    }

    public void AddNew(T obj)
    {
        if (obj == null || m_All.Contains(obj))
        {
            return;
        }

        if (m_All.Count >= m_Capacity)
        {
            DestroyObject(obj);
            return;
        }

        m_All.Add(obj);
        Park(obj);
        m_Free.Push(obj);
    }

    /// <summary>
    /// Null when every object is in use; the caller moves the object out of the inactive parent.
    /// </summary>
    public T GetObject()
    {
        while (m_Free.Count > 0)
        {
            T obj = m_Free.Pop();
            // An object destroyed while pooled is dropped for good.
            if (obj != null)
            {
                if (m_InactiveParent == null)
                {
                    obj.gameObject.SetActive(true);
                }
                return obj;
            }
            m_All.Remove(obj);
        }
        return null;
    }

    /// <summary>
    /// Only objects of this pool are taken back, and one that is already free stays once.
    /// </summary>
    public void ReturnToPool(T obj)
    {
        if (obj == null)
        {
            return;
        }

        if (!m_All.Contains(obj))
        {
            AddNew(obj);
            return;
        }

        Park(obj);
        if (!m_Free.Contains(obj))
        {
            m_Free.Push(obj);
        }
    }

    /// <summary>
    /// The inactive parent hides the object while its own active flag stays on, so it runs again
    /// as soon as its user moves it out. Without a parent the object itself is switched off.
    /// </summary>
    private void Park(T obj)
    {
        if (m_InactiveParent != null)
        {
            obj.transform.parent = m_InactiveParent.transform;
        }
        else
        {
            obj.gameObject.SetActive(false);
        }
    }

    private void DestroyObject(T obj)
    {
        if (m_OnDestroy != null)
        {
            m_OnDestroy(obj);
        }
        else
        {
            UnityEngine.Object.Destroy(obj.gameObject);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates, shows, hides and removes the windows. A window shown on UILayerType.None is the page:
/// one page is visible at a time, showing another hides it and keeps it on the page stack, and
/// hiding the visible page brings back the one under it. The other layers draw over the page, in
/// the order of UILayerType, and a window shown later in a layer draws over the earlier ones.
/// </summary>
public class UIManager : Singleton<UIManager>, IUIStack
{
    /// <summary>
    /// Every window made so far, by its type's full name (the key RemoveWindow takes).
    /// </summary>
    private Dictionary<string, UIWindowController> m_Windows = new Dictionary<string, UIWindowController>();
    /// <summary>
    /// The layer each visible window was shown on.
    /// </summary>
    private Dictionary<string, UILayerType> m_ShownLayer = new Dictionary<string, UILayerType>();
    /// <summary>
    /// Visible windows of each layer, from bottom to top.
    /// </summary>
    private List<UIWindowController>[] m_Layers = new List<UIWindowController>[(int)UILayerType.Count];
    /// <summary>
    /// Hidden pages, the last one on top; a page appears at most once.
    /// </summary>
    private List<UIWindowController> m_PageStack = new List<UIWindowController>();
    private UIWindowController m_Page;
    private Transform m_Parent;

    /// <summary>
    /// The UI root, where window views are placed; the manager itself stands in when the scene has
    /// no UIRoot.
    /// </summary>
    public Transform Parent
    {
        get
        {
            if (m_Parent == null)
            {
                UIRoot root = null;
                for (int i = 0; i < UIRoot.list.Count && root == null; i++)
                {
                    root = UIRoot.list[i];
                }
                if (root == null)
                {
                    root = FindObjectOfType<UIRoot>();
                }

                if (root != null)
                {
                    m_Parent = root.transform;
                }
                else
                {
                    return transform;
                }
            }
            return m_Parent;
        }
    }

    /// <summary>
    /// Returns the window of type T, making and initializing it the first time, without showing
    /// it. Its view can be used at once.
    /// </summary>
    public static T Window<T>() where T : UIWindowController
    {
        return Instance.GetOrCreate<T>();
    }

    private T GetOrCreate<T>() where T : UIWindowController
    {
        T window = GetWindow<T>();
        if (window == null)
        {
            GameObject obj = new GameObject(typeof(T).Name);
            obj.transform.parent = transform;
            window = obj.AddComponent<T>();
            m_Windows[typeof(T).FullName] = window;
            window.Initialize(this);
        }
        return window;
    }

    /// <summary>
    /// The window of type T if it was made, else null; nothing is created.
    /// </summary>
    public T GetWindow<T>() where T : UIWindowController
    {
        UIWindowController window;
        if (m_Windows.TryGetValue(typeof(T).FullName, out window) && window != null)
        {
            return window as T;
        }
        return null;
    }

    /// <summary>
    /// Shows the window on a layer. Showing a window again on the layer it is visible on refreshes
    /// it (onShow runs again) without moving it.
    /// </summary>
    public T ShowWindow<T>(UILayerType layer = UILayerType.None) where T : UIWindowController
    {
        T window = GetOrCreate<T>();
        ShowWindow(window, layer);
        return window;
    }

    private void ShowWindow(UIWindowController window, UILayerType layer)
    {
        if (layer >= UILayerType.Count)
        {
            layer = UILayerType.None;
        }

        string key = window.GetType().FullName;
        UILayerType shownLayer;
        if (m_ShownLayer.TryGetValue(key, out shownLayer))
        {
            if (shownLayer != layer)
            {
                // Moving to another layer: leave the old one first.
                HideWindow(window);
            }
            else if (window.IsShow)
            {
                window.Show();
                return;
            }
        }

        if (layer == UILayerType.None)
        {
            ShowPage(window);
        }
        else
        {
            List<UIWindowController> list = GetLayer(layer);
            list.RemoveAll((wnd) => wnd == null);
            list.Remove(window);
            list.Add(window);
            m_ShownLayer[key] = layer;
            window.SetDepth(LayerWindowDepth(layer, list.Count - 1), NextLayer(layer));
            window.Show();
        }
    }

    private void ShowPage(UIWindowController window)
    {
        UIWindowController previous = m_Page;
        if (previous != null && previous != window)
        {
            m_Page = null;
            m_ShownLayer.Remove(previous.GetType().FullName);
            if (previous.IsShow)
            {
                previous.Hide();
            }
            Push(previous);
        }

        m_PageStack.Remove(window);
        window.SetBackground(false);
        m_Page = window;
        m_ShownLayer[window.GetType().FullName] = UILayerType.None;
        window.SetDepth(LayerWindowDepth(UILayerType.None, 0), NextLayer(UILayerType.None));
        window.Show();
    }

    /// <summary>
    /// Hides the window if it is visible; a window never made or already hidden is left alone.
    /// </summary>
    public void HideWindow<T>() where T : UIWindowController
    {
        T window = GetWindow<T>();
        if (window != null)
        {
            HideWindow(window);
        }
    }

    private void HideWindow(UIWindowController window)
    {
        // A window hidden directly (its own Hide) is still counted on its layer until this runs;
        // it is taken off without running onHide twice.
        string key = window.GetType().FullName;
        UILayerType layer;
        if (!m_ShownLayer.TryGetValue(key, out layer))
        {
            return;
        }

        m_ShownLayer.Remove(key);
        if (layer == UILayerType.None)
        {
            bool wasPage = m_Page == window;
            if (wasPage)
            {
                m_Page = null;
            }
            if (window.IsShow)
            {
                window.Hide();
            }

            // Bring back the page under it, unless onHide already showed another page.
            if (wasPage && m_Page == null)
            {
                UIWindowController previous = Pop();
                if (previous != null)
                {
                    ShowPage(previous);
                }
            }
        }
        else
        {
            List<UIWindowController> list = GetLayer(layer);
            list.Remove(window);
            if (window.IsShow)
            {
                window.Hide();
            }
            // Closes the gap, so the next window of this layer cannot share a depth.
            ResetLayerDepth(layer);
        }
    }

    /// <summary>
    /// Hides the window, destroys it and its view, and forgets it, so the next Window or
    /// ShowWindow makes a new one.
    /// </summary>
    public void RemoveWindow(string windowTypeFullName)
    {
        if (string.IsNullOrEmpty(windowTypeFullName))
        {
            return;
        }

        UIWindowController window;
        if (!m_Windows.TryGetValue(windowTypeFullName, out window))
        {
            return;
        }

        if (window != null)
        {
            HideWindow(window);

            m_PageStack.Remove(window);
            if (m_Page == window)
            {
                m_Page = null;
            }
            for (int i = 0; i < m_Layers.Length; i++)
            {
                if (m_Layers[i] != null)
                {
                    m_Layers[i].Remove(window);
                }
            }

            window.Destroy();
            Destroy(window.gameObject);
        }

        m_Windows.Remove(windowTypeFullName);
        m_ShownLayer.Remove(windowTypeFullName);
    }

    /// <summary>
    /// Places a copy of the prefab under the UI root and names it; null for a null prefab.
    /// </summary>
    public GameObject InstantiateContent(GameObject prefab, string windowTypeFullName)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject obj = Instantiate(prefab, Parent);
        obj.name = windowTypeFullName;
        return obj;
    }

    /// <summary>
    /// Keeps a hidden page; a page already on the stack moves to the top.
    /// </summary>
    public void Push(UIWindowController wnd)
    {
        if (wnd == null)
        {
            return;
        }

        m_PageStack.Remove(wnd);
        m_PageStack.Add(wnd);
        wnd.SetBackground(true);
    }

    /// <summary>
    /// Takes the last kept page, skipping destroyed ones; null when none is left.
    /// </summary>
    public UIWindowController Pop()
    {
        while (m_PageStack.Count > 0)
        {
            int last = m_PageStack.Count - 1;
            UIWindowController wnd = m_PageStack[last];
            m_PageStack.RemoveAt(last);
            if (wnd != null)
            {
                wnd.SetBackground(false);
                return wnd;
            }
        }
        return null;
    }

    public void Clear()
    {
        for (int i = 0; i < m_PageStack.Count; i++)
        {
            if (m_PageStack[i] != null)
            {
                m_PageStack[i].SetBackground(false);
            }
        }
        m_PageStack.Clear();
    }

    private List<UIWindowController> GetLayer(UILayerType layer)
    {
        int index = (int)layer;
        if (m_Layers[index] == null)
        {
            m_Layers[index] = new List<UIWindowController>();
        }
        return m_Layers[index];
    }

    private void ResetLayerDepth(UILayerType layer)
    {
        List<UIWindowController> list = GetLayer(layer);
        list.RemoveAll((wnd) => wnd == null);
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetDepth(LayerWindowDepth(layer, i), NextLayer(layer));
        }
    }

    /// <summary>
    /// The first window of a layer sits one step above the layer's base, so panels that views lift
    /// to LayerToDepth(layer) themselves (UIBagList's popup, UIEquipment's point menu) stay under
    /// the windows of that layer.
    /// </summary>
    private static int LayerWindowDepth(UILayerType layer, int index)
    {
        return UIWindowController.LayerToDepth(layer) + (index + 1) * UIWindowController.WindowDepth;
    }

    private static UILayerType NextLayer(UILayerType layer)
    {
        return (UILayerType)((int)layer + 1);
    }
}

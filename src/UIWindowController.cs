using System;
using UnityEngine;

/// <summary>
/// Base of every window: UIManager creates it, initializes it once, shows and hides it on a layer
/// and gives it its depth. A window owns a content view, built from its prefab either once in
/// onInitialize or on every onShow, and reports that view's panel through Panel.
/// </summary>
public abstract class UIWindowController : MonoBehaviour, IUIWindowController
{
    /// <summary>
    /// Depth units between two layers; a layer holds LayerDepth / WindowDepth windows.
    /// </summary>
    public const int LayerDepth = 1000;
    /// <summary>
    /// Depth units for one window, so a view can lift inner panels to value+1, value+2 and so on.
    /// </summary>
    public const int WindowDepth = 10;

    protected UIManager uiManager;

    private bool m_Initialized;
    private bool m_IsShow;
    private bool m_IsBackground;
    private bool m_HasDepth;
    private int m_Depth;
    private UILayerType m_NextLayer = UILayerType.Count;

    public Action OnHide { get; set; }

    public Action OnShow { get; set; }

    public bool IsShow
    {
        get
        {
            return m_IsShow;
        }
    }

    /// <summary>
    /// True while the manager keeps this page on its stack under another page.
    /// </summary>
    public bool IsBackground
    {
        get
        {
            return m_IsBackground;
        }
    }

    /// <summary>
    /// May be null when the view failed to load, or before a window that builds its view on show
    /// is first shown.
    /// </summary>
    protected abstract UIPanel Panel { get; }

    /// <summary>
    /// Base depth of a layer: None (the pages) is lowest, then Default up to Block.
    /// </summary>
    public static int LayerToDepth(UILayerType layer)
    {
        return ((int)layer + 1) * LayerDepth;
    }

    /// <summary>
    /// onInitialize runs only on the first call; later calls just set the manager again.
    /// </summary>
    public void Initialize(UIManager manager)
    {
        uiManager = manager;
        if (!m_Initialized)
        {
            m_Initialized = true;
            onInitialize();
        }
    }

    /// <summary>
    /// Showing a window that is already visible runs onShow again, which is how callers refresh
    /// it. The depth is applied again after onShow, since windows that build their view there
    /// have no panel before.
    /// </summary>
    public void Show()
    {
        m_IsShow = true;
        onShow();

        if (m_HasDepth)
        {
            SetDepth(m_Depth, m_NextLayer);
        }

        UIAnimation animation = GetAnimation();
        if (animation != null)
        {
            animation.PlayEnterAnimation(null);
        }

        if (OnShow != null)
        {
            OnShow();
        }
    }

    /// <summary>
    /// Runs onHide even on a window that was never shown, which puts away a view that was built
    /// during initialization.
    /// </summary>
    public void Hide()
    {
        m_IsShow = false;
        onHide();

        if (OnHide != null)
        {
            OnHide();
        }
    }

    public void SetBackground(bool background)
    {
        m_IsBackground = background;
    }

    /// <summary>
    /// The value is kept one window below the next layer, so the view's inner panels (value+1 and
    /// up) stay under that layer's windows.
    /// </summary>
    public void SetDepth(Int32 value, UILayerType nextLayer)
    {
        if (nextLayer > UILayerType.None)
        {
            value = Mathf.Min(value, LayerToDepth(nextLayer) - WindowDepth);
        }

        m_HasDepth = true;
        m_Depth = value;
        m_NextLayer = nextLayer;

        UIPanel panel = Panel;
        if (panel != null)
        {
            panel.depth = value;
        }
        onSetDepth(value);
    }

    /// <summary>
    /// Several overrides read their view without a null check, so a window whose view is missing
    /// or already destroyed simply plays no animation.
    /// </summary>
    private UIAnimation GetAnimation()
    {
        try
        {
            return uiAnimation();
        }
        catch (NullReferenceException)
        {
            return null;
        }
    }

    public abstract void Destroy();

    public virtual UIAnimation uiAnimation()
    {
        return null;
    }

    protected virtual void onInitialize()
    {
        // Windows that build their view on show have nothing to prepare.
        m_IsShow = false;
    }

    protected abstract void onShow();

    protected abstract void onHide();

    protected virtual void onSetDepth(int value)
    {
        // Windows without inner panels need only the main panel depth set by SetDepth.
        m_Depth = value;
    }
}

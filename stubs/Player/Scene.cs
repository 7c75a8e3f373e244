// Host stand-in: what the game's first scene holds — the NGUI root, the Fighting object that boots the game, and an
// exit button joined to Fighting.OnExit.
using System.Reflection;
using UnityEngine;

public static class Scene
{
    /// <summary>Creates the scene's objects; the game starts on the next frame (Fighting.Start).</summary>
    public static GameObject Load()
    {
        var root = new GameObject("UI Root");
        var uiRoot = root.AddComponent<UIRoot>();
        uiRoot.manualWidth = 1280;
        uiRoot.manualHeight = 720;
        root.AddComponent<UIPanel>();
        var fighting = new GameObject("Fighting").AddComponent<Fighting>();
        typeof(Fighting).GetField("m_UiRoot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fighting, uiRoot);
        // the scene's exit button (a back key on a device) is joined to Fighting.OnExit
        var exit = NGUITools.AddChild(root);
        exit.name = "Exit";
        exit.AddComponent<UIButton>().onClick.Add(new EventDelegate(fighting, "OnExit"));
        return root;
    }
}

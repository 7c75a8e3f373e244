// Host stand-in: prints the screen — every active widget under the UI root, in drawing order (a disabled widget is not drawn).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class ScreenPrinter
{
    public static string Show(GameObject root)
    {
        var rows = new List<KeyValuePair<int, string>>();
        foreach (var go in Walk(root.transform))
        {
            var panel = go.GetComponentInParent<UIPanel>();
            int depth = panel == null ? 0 : panel.depth;
            foreach (var line in Describe(go)) rows.Add(new KeyValuePair<int, string>(depth, PathOf(go, root) + "  " + line));
        }
        var sb = new StringBuilder("---- screen ----\n");
        foreach (var r in rows.OrderBy(r => r.Key)) sb.Append(r.Value).Append('\n');
        return sb.Append("----").ToString();
    }

    static IEnumerable<string> Describe(GameObject go)
    {
        var button = go.GetComponent<UIButton>();
        if (button != null) yield return "Button" + (button.isEnabled ? "" : "  disabled") + (button.state == UIButtonColor.State.Hover ? "  hover" : "");
        var toggle = go.GetComponent<UIToggle>();
        if (toggle != null) yield return "Toggle  " + (toggle.value ? "on" : "off");
        var slider = go.GetComponent<UIProgressBar>();
        if (slider != null) yield return "Slider  " + slider.value.ToString("0.00", CultureInfo.InvariantCulture);
        var popup = go.GetComponent<UIPopupList>();
        if (popup != null) yield return "PopupList  " + popup.GetDisplayText(popup.value) + "  [" + string.Join(" | ", popup.items.Select(popup.GetDisplayText)) + "]";
        var label = go.GetComponent<UILabel>();
        if (label != null && label.enabled) yield return "Label  \"" + (label.text ?? "").Replace("\n", "\\n") + "\"";
        var sprite = go.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled) yield return "Sprite  " + sprite.spriteName;
        var texture = go.GetComponent<UITexture>();
        if (texture != null && texture.enabled) yield return "Texture  " + (texture.mainTexture == null ? "-" : texture.mainTexture.name);
    }

    /// <summary>Active objects under t, depth first, in hierarchy order; an object parked off screen (further from
    /// its parent than the 1280x720 screen is wide or high) is not shown, with its children.</summary>
    public static IEnumerable<GameObject> Walk(Transform t)
    {
        if (!t.gameObject.activeInHierarchy) yield break;
        if (Mathf.Abs(t.localPosition.x) > 1280f || Mathf.Abs(t.localPosition.y) > 720f) yield break;
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
            foreach (var go in Walk(t.GetChild(i))) yield return go;
    }

    public static string PathOf(GameObject go, GameObject root)
    {
        var parts = new List<string>();
        for (var t = go.transform; t != null && t != root.transform; t = t.parent) parts.Insert(0, t.name + Nth(t));
        return string.Join("/", parts);
    }

    /// <summary>"#n" for the n-th (n from 2) shown sibling of the same name, so each row of a list has its own path.</summary>
    static string Nth(Transform t)
    {
        if (t.parent == null) return "";
        int n = 1;
        for (int i = 0, count = t.GetSiblingIndex(); i < count; i++)
        {
            var s = t.parent.GetChild(i);
            if (s.name == t.name && s.gameObject.activeInHierarchy) n++;
        }
        return n > 1 ? "#" + n : "";
    }
}

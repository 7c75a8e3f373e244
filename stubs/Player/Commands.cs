// Host stand-in: the player's commands (click, toggle, slide, pick, wait, quit) on the widgets of the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs one command line; returns null, "quit", or what went wrong.</summary>
    public static string Run(string line, GameObject root, Action<double> runFor)
    {
        var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string verb = parts[0].ToLowerInvariant();
        if (verb == "quit") return "quit";
        if (verb == "wait")
        {
            if (parts.Length < 2 || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double s)) return "wait SECONDS";
            runFor(s);
            return null;
        }
        if (verb == "show") return null;
        if (parts.Length < 2) return verb + " needs a PATH";
        string error = null;
        switch (verb)
        {
            case "click":
                error = With<Component>(root, parts[1], go => go.GetComponent<UIButton>() ?? go.GetComponent<UIToggle>() ?? (Component)go.GetComponent<UIEventListener>(), c =>
                {
                    if (c is UIButton b) b.Click();
                    else if (c is UIToggle t) t.Click();
                    else if (c is UIEventListener l)
                    {
                        l.onPress?.Invoke(l.gameObject, true);
                        l.onPress?.Invoke(l.gameObject, false);
                        l.onClick?.Invoke(l.gameObject);
                    }
                });
                break;
            case "toggle":
                error = With<UIToggle>(root, parts[1], go => go.GetComponent<UIToggle>(), t => t.Click());
                break;
            case "slide":
                if (parts.Length < 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) return "slide PATH VALUE";
                error = With<UIProgressBar>(root, parts[1], go => go.GetComponent<UIProgressBar>(), s => s.DragTo(v));
                break;
            case "pick":
                if (parts.Length < 3) return "pick PATH ITEM";
                error = With<UIPopupList>(root, parts[1], go => go.GetComponent<UIPopupList>(), p => p.Pick(parts[2]));
                break;
            default:
                return "unknown command " + verb + " (show, click, toggle, slide, pick, wait, quit)";
        }
        if (error == null) runFor(1.0);
        return error;
    }

    static string With<T>(GameObject root, string path, Func<GameObject, T> get, Action<T> act) where T : class
    {
        var found = ScreenPrinter.Walk(root.transform)
            .Where(go => { var p = ScreenPrinter.PathOf(go, root); return p == path || p.EndsWith("/" + path); })
            .Select(go => new { go, c = get(go) })
            .Where(x => x.c != null && !(x.c is UnityEngine.Object o && o == null))
            .ToList();
        if (found.Count == 0) return "nothing to use at " + path;
        var exact = found.Where(x => ScreenPrinter.PathOf(x.go, root) == path).ToList();
        if (exact.Count == 1) found = exact;
        if (found.Count > 1) return path + " is ambiguous: " + string.Join(", ", found.Select(x => ScreenPrinter.PathOf(x.go, root)));
        act(found[0].c);
        return null;
    }
}

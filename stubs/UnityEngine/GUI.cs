// Part of the engine stand-in (UnityEngine): immediate-mode GUI; there is no screen, so nothing is drawn or clicked.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public Texture image;
		public string tooltip;

		public GUIContent() { text = string.Empty; tooltip = string.Empty; }
		public GUIContent(string text) : this(text, string.Empty) { }
		public GUIContent(string text, string tooltip) { this.text = text ?? string.Empty; this.tooltip = tooltip ?? string.Empty; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }

		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public bool wordWrap;
		public bool richText = true;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; fontSize = other.fontSize; wordWrap = other.wordWrap; richText = other.richText;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUISkin
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle window = new GUIStyle { name = "window" };
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		/// <summary>
		/// Every overload always returns false because no input arrives here, whereas Unity returns
		/// true in the OnGUI call where the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }

		/// <summary>Runs the window's contents (whose buttons are never pressed) and returns its rect unmoved.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			if (func != null) func(id);
			return clientRect;
		}

		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
	}
}

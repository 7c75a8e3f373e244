/*
 * Field tags that shape how serialized settings are drawn in the editor: display names, section
 * headers, labels for enum-indexed arrays, callbacks by method name for value changes and right
 * clicks, a hide-when-not-playing flag, and colours. Each class only keeps its constructor
 * arguments in public fields. Every tag allows one instance per field, except GUIHeaderAttribute,
 * which can be stacked.
 */
using UnityEngine;

/// <summary>
/// 用于Editor的Name标签
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class GUINameAttribute : PropertyAttribute
{
	/// <summary>
	/// Both strings start empty rather than null, so a tag given only a name still has a usable
	/// methodName.
	/// </summary>
	public string editorName = System.String.Empty;
	public string methodName = System.String.Empty;
	public bool runInEditor;
	public bool hideWhenNotPlaying;
	public GUINameAttribute(string EditorName)
	{
		editorName = EditorName;
	}
	/// <summary>
	/// The optional flags default to false, so GUIName("x", "Method") is the same as passing false
	/// for both.
	/// </summary>
	public GUINameAttribute(string EditorName, string MethodName, bool RunInEditor = false, bool HideWhenNotPlaying = false)
	{
		editorName = EditorName;
		methodName = MethodName;
		runInEditor = RunInEditor;
		hideWhenNotPlaying = HideWhenNotPlaying;
	}
    /// <summary>
    /// Sets only the name and the hide flag; methodName stays empty and runInEditor stays false.
    /// </summary>
    public GUINameAttribute(string EditorName, bool HideWhenNotPlaying)
    {
        editorName = EditorName;
        hideWhenNotPlaying = HideWhenNotPlaying;
    }
}

/// <summary>
/// 用于分割属性的备注标签
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class GUIHeaderAttribute : PropertyAttribute
{
	public string header = System.String.Empty;
	public bool hideWhenNotPlaying;
    /// <summary>
    /// Stays null unless the three-argument constructor is used.
    /// </summary>
    public System.Type type;
	public GUIHeaderAttribute(string Header, bool HideWhenNotPlaying = false)
	{
		header = Header;
		hideWhenNotPlaying = HideWhenNotPlaying;
	}

    public GUIHeaderAttribute(string Header, bool HideWhenNotPlaying, System.Type Type)
    {
        header = Header;
        hideWhenNotPlaying = HideWhenNotPlaying;
        type = Type;
    }
}

/// <summary>
/// 用于自动检测Enum，并设置相应名字的EnumAttribute。
/// 比如定义了一个 enum Kind {ONE,TWO,THREE }，即可将EnumAttribute自动设置为 kName.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class GUIEnumNameAttribute : PropertyAttribute
{
    public System.Type enumType;
    public System.Type objectType;
    /// <summary>
    /// In AudioManager this is given CategoryType together with the array's element type, float for
    /// volumes and bool for mutes.
    /// </summary>
    public GUIEnumNameAttribute(System.Type EnumType, System.Type ObjectType)
    {
        enumType = EnumType;
        objectType = ObjectType;
    }
}

/// <summary>
/// 用于数值改动时，调用目标脚本的相应的方法回调方法
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class OnValueChangeAttribute : PropertyAttribute
{
	/// <summary>
	/// Holds the method name exactly as written; nothing here checks that such a method exists.
	/// </summary>
	public string MethodCallback;
	public OnValueChangeAttribute(string methodCallback)
	{
		MethodCallback = methodCallback;
	}
}

/// <summary>
/// 用于点击右键时，触发目标脚本的相应方法
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class RightClickAttribute : PropertyAttribute
{
    public string[] methods;
    /// <summary>
    /// Because of params, the tag can be placed with no names, which gives an empty array rather
    /// than null.
    /// </summary>
    public RightClickAttribute(params string[] _methods)
    {
        methods = _methods;
    }
}

/// <summary>
/// 用于数值对象不处于 运行模式时，不显示相应属性
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class HideWhenNotPlayingAttribute : PropertyAttribute
{
    public HideWhenNotPlayingAttribute()
    {

    }
}

/// <summary>
/// 用于设置数值在Inspector中显示的颜色
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class ShowColorAttribute : PropertyAttribute
{
	public Color colour;
	/// <summary>
	/// With no arguments the colour is white.
	/// </summary>
	public ShowColorAttribute()
	{
		colour = Color.white;
	}
	public ShowColorAttribute(float r, float g, float b)
	{
		// Alpha is always 1; only red, green and blue come from the tag.
		colour = new Color(r, g, b, 1f);
	}
}

/// <summary>
/// 用于Int类型，用于设置多种颜色
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class IntegerColorAttribute : PropertyAttribute
{
	public Color[] colours;
	public IntegerColorAttribute(params float[] cols)
	{
		// The floats must come in r,g,b triples, so a count such as 5 throws here.
		if (cols.Length % 3 != 0) throw new System.Exception("IntegerColorAttribute Error!");
		int len = cols.Length / 3;
		colours = new Color[len];
		int index = 0;
		// For (1,0,0, 0,1,0), len is 2, index moves 0 then 3, and the result is red followed by
		// green.
		for (int i = 0; i < len; i++)
		{
			colours[i] = new Color(cols[index], cols[index + 1], cols[index + 2], 1f);
			index += 3;
		}
	}
}

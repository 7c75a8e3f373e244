using UnityEngine;
using utls;
using System;

/*
 * 自定义下拉列表的编写
 */
public class ToggleBox
{
    protected int selectedItemIndex = 0;   // 当前选择的选项的Index
    public Rect rect;
    protected GUIContent buttonContent;     // 上方的按钮
    protected GUIContent[] listContent;     // 将要弹出的选项
    public GUIStyle buttonStyle;
    public ToggleBox(Rect rect, GUIContent buttonContent, GUIContent[] listContent, int defaultSelectedIndex, GUIStyle buttonStyle = null)
    {
        this.rect = rect;
        this.buttonContent = buttonContent;
        this.listContent = listContent;
        this.buttonStyle = buttonStyle == null ? ComboBox.defaultStyle : buttonStyle;
        selectedItemIndex = defaultSelectedIndex;
    }
    public ToggleBox()
    {
    }

    public static ToggleBox NewToggleBox(Rect position, string[] names, int defaultIndex = 0, GUIStyle listStyle = null)
    {
        GUIContent[] gcs = new GUIContent[names.Length];

        for (int i = 0, max = names.Length; i < max; i++)
        {
            gcs[i] = new GUIContent(names[i]);
        }

        return new ToggleBox(position, gcs[defaultIndex], gcs, defaultIndex, listStyle);
    }

    public static ToggleBox NewEnumToggleBox(Rect position, Type enumType, int defaultIndex = 0, GUIStyle listStyle = null, bool endIsCount = true, bool AddTitle = false)
    {
        var names = Enum.GetNames(enumType);
        int count = names.Length;
        if (endIsCount)
            count--;
        GUIContent[] gcs = new GUIContent[count];
        for (int i = 0; i < count; i++)
        {
            string name;
            if (AddTitle)
                name = string.Format("{0}. {1}", (i + 1).ToString(), names[i]);
            else
                name = names[i];
            gcs[i] = new GUIContent(name);
        }
        return new ToggleBox(position, gcs[defaultIndex], gcs, defaultIndex, listStyle);
    }

    public virtual int Show()
    {

        if (GUI.Button(rect, buttonContent, buttonStyle))
        {
            selectedItemIndex++;
            if (selectedItemIndex == listContent.Length)
                selectedItemIndex = 0;
            buttonContent = listContent[selectedItemIndex];
        }
        return selectedItemIndex;
    }

    public int SelectedItemIndex { get { return selectedItemIndex; } set { selectedItemIndex = value; buttonContent = listContent[selectedItemIndex]; } }
}

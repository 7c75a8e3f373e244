/*
 * IMGUI helpers for debug windows. RectInScreen clamps a window so at least half of it stays on
 * screen. FolderWindow wraps GUI.Window with a Show/Hide button: when folded it is drawn at 200×50
 * with only the button, and when unfolded the caller's draw function runs. OnGUI is meant to be
 * called each GUI pass with the rect it last returned. EditorFolderWindow draws the same contents
 * directly, without a window or dragging.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace utls
{
    public class GUIUtls
    {
        /// <summary>
        /// 限制范围在屏幕中
        /// </summary>
        /// <param name="window"></param>
        public static Rect RectInScreen(Rect window)
        {
            // Half the size sets the limits: a 200-wide window on an 800-wide screen keeps x
            // within [-100, 700].
            float w = window.width * 0.5f;
            float h = window.height * 0.5f;
            window.x = Mathf.Clamp(window.x, -w, Screen.width - w);
            window.y = Mathf.Clamp(window.y, -h, Screen.height - h);
            return window;
        }

        public class FolderWindow
        {
            public Rect position;
            public string title = string.Empty;
            public bool FolderOut;
            public GUI.WindowFunction function;

            public FolderWindow(string Title, GUI.WindowFunction Function, bool folderOut = false)
            {
                title = Title;
                FolderOut = folderOut;
                function = Function;
            }

            public virtual bool DrawWindow
            {
                get { return true; }
            }

            /// <summary>
            /// The returned rect carries the dragged x and y but the caller's original width and
            /// height. A folded 200×50 frame therefore does not overwrite the size that unfolding
            /// restores.
            /// </summary>
            public virtual Rect OnGUI(int id, Rect pos, bool InScreen = false)
            {
                position = pos;
                var w = pos.width;
                var h = pos.height;

                if (FolderOut)
                {
                    position.width = 200;
                    position.height = 50;
                }

                pos = GUI.Window(id, position, WindowFunction, title);

                if (InScreen)
                    pos = RectInScreen(pos);

                pos.width = w;
                pos.height = h;
                return pos;
            }

            public void WindowFunction(int id)
            {
                if (FolderOut)
                {
                    if (GUI.Button(new Rect(10, 2.5f, 45, 15), "Show"))
                        FolderOut = false;
                }
                else
                {
                    if (GUI.Button(new Rect(10, 2.5f, 45, 15), "Hide"))
                        FolderOut = true;

                    function(id);
                }

                // Only windows whose DrawWindow is true can be dragged, and then by their whole
                // area.
                if (DrawWindow)
                    GUI.DragWindow();
            }
        }

        public class EditorFolderWindow : FolderWindow
        {
            public EditorFolderWindow(string Title, GUI.WindowFunction Function, bool folderOut = false)
                : base(Title, Function, folderOut) { }

            public override bool DrawWindow { get { return false; } }
            
            /// <summary>
            /// Calls WindowFunction directly with id 0 in the current GUI context and returns the
            /// given rect unchanged.
            /// </summary>
            public override Rect OnGUI(int id, Rect pos, bool InScreen = false)
            {
                position = pos;
                var w = pos.width;
                var h = pos.height;
                if (FolderOut)
                {
                    position.width = 200;
                    position.height = 50;
                }
                WindowFunction(0);
                pos.width = w;
                pos.height = h;
                return pos;
            }
        }
    }
}

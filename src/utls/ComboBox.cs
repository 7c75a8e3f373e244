/*
 * IMGUI combo box settings. Only the shared default style is kept here: ToggleBox falls back to
 * it when no button style is given.
 */
using UnityEngine;

namespace utls
{
    public class ComboBox
    {
        /// <summary>
        /// Shared by every box created without its own style, so changing it changes all of them.
        /// </summary>
        public static GUIStyle defaultStyle = new GUIStyle();
    }
}

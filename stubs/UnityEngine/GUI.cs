// Engine stand-in (not Unity): immediate-mode GUI. Each frame records what OnGUI drew; a button
// returns true in the frame the host presses its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        internal static List<string> drawing = new List<string>();
        internal static string pressed;
        internal static bool pressFound;
        internal static int pressSkip;

        /// <summary>What OnGUI drew in the last frame: labels as they read, buttons as "[label]".</summary>
        public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

        internal static void BeginFrame() { drawing = new List<string>(); }

        internal static void EndFrame()
        {
            Drawn = drawing;
            pressed = null;
        }

        internal static bool DrawButton(string text)
        {
            drawing.Add("[" + text + "]");
            if (pressed != text || pressSkip-- > 0) return false;
            pressed = null;
            pressFound = true;
            return true;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.drawing.Add(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DrawButton(text); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }
        public static void EndScrollView() { }
    }

    public static partial class Host
    {
        /// <summary>Presses the n-th (from 1) OnGUI button with this label in the next frame; false when no such button was drawn.</summary>
        public static bool PressGui(string label, int occurrence = 1)
        {
            GUI.pressed = label;
            GUI.pressFound = false;
            GUI.pressSkip = occurrence - 1;
            Step();
            GUI.pressSkip = 0;
            return GUI.pressFound;
        }
    }
}

// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): draws nothing and returns the values given.
namespace UnityEngine
{
    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public sealed class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUI
    {
        /// <summary>
        /// Get-only here; Unity's GUI.skin can also be set to swap skins.
        /// </summary>
        public static GUISkin skin { get; } = new GUISkin();
    }

    public class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView() { }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return value;
        }

        public static void Label(string text, params GUILayoutOption[] options) { }

        public static void FlexibleSpace() { }

        /// <summary>
        /// The width is dropped, whereas Unity's option carries it into layout.
        /// </summary>
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }
    }
}

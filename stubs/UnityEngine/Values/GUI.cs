// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUIStyle, GUISkin): there is no renderer or pointer here, so nothing is drawn, a button is never pressed and fields keep their values; skin and style settings are stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        private static GUISkin currentSkin;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null)
                {
                    currentSkin = new GUISkin();
                }
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        public static Color contentColor { get; set; } = Color.white;

        // No pointer can be on the button, so it is not pressed.
        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }

    public class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void EndArea()
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void EndHorizontal()
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void EndVertical()
        {
            // Nothing is drawn: layout groups have no effect.
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            // Nothing is drawn.
        }

        // No pointer can be on the button, so it is not pressed.
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        // Nobody can type into the field, so the text comes back unchanged.
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        // Nobody can click the toggle, so the value comes back unchanged.
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return value;
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption("Width", width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption("Height", height);
        }
    }

    // A fixed size asked of a layout element.
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }

        public FontStyle fontStyle { get; set; }

        // A style named by a string is the current skin's style of that name.
        public static implicit operator GUIStyle(string str)
        {
            return GUI.skin.GetStyle(str);
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle button
        {
            get { return GetStyle("button"); }
        }

        public GUIStyle toggle
        {
            get { return GetStyle("toggle"); }
        }

        // The style of that name, made blank the first time it is asked for.
        public GUIStyle GetStyle(string styleName)
        {
            string key = styleName.ToLowerInvariant();
            GUIStyle style;
            if (!styles.TryGetValue(key, out style))
            {
                style = new GUIStyle();
                styles.Add(key, style);
            }
            return style;
        }
    }
}

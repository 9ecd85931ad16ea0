// Stand-in for Unity's immediate-mode GUI (UnityEngine: GUI, GUILayout, GUIStyle, GUIStyleState,
// GUISkin, TextAnchor, Rect): labels are kept for the host to show; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        // Stub-only: the labels drawn this frame.
        public static readonly List<string> labels = new List<string>();

        public static GUISkin skin { get; } = new GUISkin();

        public static void Label(Rect position, string text) => labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);

        // Called by the engine before the frame's OnGUI calls.
        internal static void BeginFrame() => labels.Clear();
    }

    public static class GUILayout
    {
        public static void Label(string text) => GUI.labels.Add(text);
    }
}

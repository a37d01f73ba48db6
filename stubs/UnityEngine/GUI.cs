// Stand-in for UnityEngine.GUI and its helper types (Unity is not here): immediate-mode calls are recorded as screen lines; the host clicks by text.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class GUI
    {
        static List<string> s_lines = new List<string>();
        static readonly Stack<Vector2> s_groups = new Stack<Vector2>();
        static Vector2 s_origin;
        static bool s_inFrame;
        static string s_pendingText, s_clickText;
        static int s_pendingNth, s_clickNth, s_seen;
        static float? s_pendingSlide, s_slide;
        static GUISkin s_defaultSkin = new GUISkin();
        static GUISkin s_skin = s_defaultSkin;

        // ---- host side ----

        /// <summary>Lines of the last finished frame, one per drawing call: Kind "text" (x,y,w,h).</summary>
        public static List<string> Screen { get; private set; } = new List<string>();

        /// <summary>The nth (1-based) Button/RepeatButton/Toggle drawn with exactly this text answers true in the next frame.</summary>
        public static void Click(string text, int nth)
        {
            s_pendingText = text ?? "";
            s_pendingNth = nth < 1 ? 1 : nth;
        }

        /// <summary>A horizontal slider drawn in the next frame returns this value, kept within its range.</summary>
        public static void Slide(float value) { s_pendingSlide = value; }

        public static void BeginFrame()
        {
            s_lines.Clear();
            s_groups.Clear();
            s_origin = new Vector2(0, 0);
            if (s_pendingText != null)
            {
                s_clickText = s_pendingText; s_clickNth = s_pendingNth;
                s_pendingText = null;
            }
            s_slide = s_pendingSlide;
            s_pendingSlide = null;
            s_seen = 0;
            s_inFrame = true;
        }

        public static void EndFrame()
        {
            Screen = s_lines;
            s_lines = new List<string>();
            s_clickText = null;
            s_slide = null;
            s_inFrame = false;
        }

        public static void Reset()
        {
            s_lines = new List<string>();
            Screen = new List<string>();
            s_groups.Clear();
            s_origin = new Vector2(0, 0);
            s_inFrame = false;
            s_pendingText = null; s_clickText = null; s_seen = 0;
            s_pendingSlide = null; s_slide = null;
            s_defaultSkin = new GUISkin();
            s_skin = s_defaultSkin;
            matrix = Matrix4x4.identity;
            UnityEngine.Screen.ResetState();
        }

        // ---- script side ----

        public static GUISkin skin
        {
            get => s_skin ?? s_defaultSkin;
            set => s_skin = value ?? s_defaultSkin;
        }

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void BeginGroup(Rect position)
        {
            s_groups.Push(s_origin);
            s_origin = new Vector2(s_origin.x + position.x, s_origin.y + position.y);
        }

        public static void EndGroup()
        {
            if (s_groups.Count > 0) s_origin = s_groups.Pop();
        }

        public static void Box(Rect position, string text) => Record("Box", text, position);

        public static void Label(Rect position, string text) => Record("Label", text, position);

        /// <summary>
        /// The image argument is not used: only a Texture line with empty text and the rect is
        /// recorded, whereas Unity draws the texture.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) => Record("Texture", "", position);

        /// <summary>
        /// Returns the text it was given, so a script never sees an edit, whereas Unity's TextArea
        /// returns the user's edited text.
        /// </summary>
        public static string TextArea(Rect position, string text)
        {
            Record("TextArea", text, position);
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (s_slide != null) value = Mathf.Clamp(s_slide.Value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
            Record("Slider", value.ToString(CultureInfo.InvariantCulture), position);
            return value;
        }

        /// <summary>
        /// Returns value unchanged and ignores both range ends and any Slide value, so the host
        /// cannot move a vertical slider, whereas Unity's returns the dragged value.
        /// </summary>
        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue)
        {
            Record("Slider", value.ToString(CultureInfo.InvariantCulture), position);
            return value;
        }

        public static bool Button(Rect position, string text)
        {
            Record("Button", text, position);
            return Clicked(text, null);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            string text = content == null ? "" : content.text;
            Record("Button", text, position);
            return Clicked(text, null);
        }

        /// <summary>
        /// One Click makes this true for one call only, whereas Unity's RepeatButton answers true
        /// on every frame while it is held down.
        /// </summary>
        public static bool RepeatButton(Rect position, string text)
        {
            Record("RepeatButton", text, position);
            return Clicked(text, null);
        }

        /// <summary>Recorded as "text: value"; a click on the text (or on that shown line) flips the value.</summary>
        public static bool Toggle(Rect position, bool value, string text)
        {
            string shown = (text ?? "") + ": " + value;
            Record("Toggle", shown, position);
            return Clicked(text, shown) ? !value : value;
        }

        static bool Clicked(string text, string shown)
        {
            if (!s_inFrame && s_clickText == null && s_pendingText != null)
            {
                // drawn outside a frame: the armed click applies now
                s_clickText = s_pendingText; s_clickNth = s_pendingNth; s_pendingText = null; s_seen = 0;
            }
            if (s_clickText == null) return false;
            if ((text ?? "") != s_clickText && shown != s_clickText) return false;
            if (++s_seen != s_clickNth) return false;
            s_clickText = null;
            return true;
        }

        static void Record(string kind, string text, Rect r)
        {
            string t = (text ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
            s_lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" ({2},{3},{4},{5})", kind, t,
                Round(s_origin.x + r.x), Round(s_origin.y + r.y), Round(r.width), Round(r.height)));
        }

        static int Round(float v) => (int)Math.Round(v, MidpointRounding.AwayFromZero);
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    /// <summary>
    /// Holds only a label style, whereas Unity's GUISkin also carries styles for boxes, buttons,
    /// toggles and the other controls.
    /// </summary>
    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public static class GUIUtility
    {
        /// <summary>Rotates later GUI drawing by angle degrees around pivot (changes GUI.matrix; recorded rects stay unrotated).</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            var p = new Vector3(pivotPoint.x, pivotPoint.y, 0);
            var one = new Vector3(1, 1, 1);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), one)
                * Matrix4x4.TRS(-p, Quaternion.identity, one) * GUI.matrix;
        }
    }
}

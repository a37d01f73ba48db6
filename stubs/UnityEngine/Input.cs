// Stand-in for UnityEngine.Input (Unity is not here): axes, buttons/keys and mouse buttons are values the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        // Buttons and keys share one table keyed by name (a KeyCode key is named KeyCode.ToString()).
        static readonly HashSet<string> s_held = new HashSet<string>();      // as the host set them
        static readonly HashSet<string> s_now = new HashSet<string>();       // held in this frame
        static readonly HashSet<string> s_before = new HashSet<string>();    // held in the previous frame
        static readonly HashSet<int> s_mouseHeld = new HashSet<int>();
        static readonly HashSet<int> s_mouseNow = new HashSet<int>();
        static readonly HashSet<int> s_mouseBefore = new HashSet<int>();

        // ---- host side ----

        /// <summary>Holds axis name at value until changed.</summary>
        public static void SetAxis(string name, float value) { s_axes[name] = value; }

        /// <summary>Button or key name down/up from the next BeginFrame on.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down) s_held.Add(name); else s_held.Remove(name);
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down) s_mouseHeld.Add(button); else s_mouseHeld.Remove(button);
        }

        /// <summary>Starts a frame: the held state is compared with the previous frame's to find press/release edges.</summary>
        public static void BeginFrame()
        {
            s_before.Clear(); s_before.UnionWith(s_now);
            s_now.Clear(); s_now.UnionWith(s_held);
            s_mouseBefore.Clear(); s_mouseBefore.UnionWith(s_mouseNow);
            s_mouseNow.Clear(); s_mouseNow.UnionWith(s_mouseHeld);
        }

        public static void Reset()
        {
            s_axes.Clear();
            s_held.Clear(); s_now.Clear(); s_before.Clear();
            s_mouseHeld.Clear(); s_mouseNow.Clear(); s_mouseBefore.Clear();
        }

        // ---- script side ----

        public static float GetAxis(string axisName) =>
            axisName != null && s_axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static bool GetButton(string buttonName) => Held(buttonName);
        public static bool GetButtonUp(string buttonName) => Released(buttonName);

        public static bool GetKey(KeyCode key) => Held(key.ToString());
        public static bool GetKey(string name) => Held(name);
        public static bool GetKeyDown(KeyCode key) => Pressed(key.ToString());

        public static bool GetMouseButton(int button) => s_mouseNow.Contains(button);
        public static bool GetMouseButtonUp(int button) => !s_mouseNow.Contains(button) && s_mouseBefore.Contains(button);

        static bool Held(string name) => name != null && s_now.Contains(name);
        static bool Pressed(string name) => name != null && s_now.Contains(name) && !s_before.Contains(name);
        static bool Released(string name) => name != null && !s_now.Contains(name) && s_before.Contains(name);
    }
}

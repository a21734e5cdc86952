// Stand-in for CnControls' CnInputManager (on-screen sticks and buttons): axis and button values are set by the host; no touch UI.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        class Button { public bool value, prev, seen; public int frame = -1; }

        static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
        static readonly Dictionary<string, Button> sButtons = new Dictionary<string, Button>();

        // Stand-in's own: the host moves a virtual stick or presses a virtual button.
        public static void SetAxis(string name, float value) { sAxes[name] = value; }
        public static void SetButton(string name, bool value) { Get(name).value = value; }
        public static void Reset() { sAxes.Clear(); sButtons.Clear(); }

        /// <summary>
        /// An axis never set reads 0 here; CnControls falls back to Unity's Input axis.
        /// </summary>
        public static float GetAxis(string name) { return sAxes.TryGetValue(name, out float v) ? v : 0f; }

        // True in the one frame (Time.frameCount) whose reads first see the button pressed.
        public static bool GetButtonDown(string name)
        {
            var b = Get(name);
            if (b.frame != Time.frameCount) { b.prev = b.seen; b.frame = Time.frameCount; }
            b.seen = b.value;
            return b.value && !b.prev;
        }

        static Button Get(string name)
        {
            if (!sButtons.TryGetValue(name, out Button b)) sButtons[name] = b = new Button();
            return b;
        }
    }
}

// Stands in for Control Freak 2 (ControlFreak2): touch axes and buttons that the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        // The frame in which each held button went down.
        static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static bool GetButton(string name)
        {
            return pressed.ContainsKey(name);
        }

        public static bool GetButtonDown(string name)
        {
            int frame;
            return pressed.TryGetValue(name, out frame) && frame == Time.frameCount;
        }

        // Host/test only: the stick's axis value (-1..1).
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        // Host/test only: presses or releases a button; GetButtonDown is true in the frame that runs next (Time.frameCount).
        public static void SetButton(string name, bool down)
        {
            if (!down)
                pressed.Remove(name);
            else if (!pressed.ContainsKey(name))
                pressed[name] = Time.frameCount;
        }
    }
}

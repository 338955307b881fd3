// Stand-in for UnityEngine's legacy Input, fed by the host through HostInput (Unity is not rebuilt here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    // What the host's player does: one-frame presses last during the next Engine.RunFrame.
    public static class HostInput
    {
        internal static Vector3 mouse;
        internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly Dictionary<string, float> frameAxes = new Dictionary<string, float>();

        public static void SetMousePosition(Vector3 screenPos)
        {
            frameAxes.TryGetValue("Mouse X", out var dx);
            frameAxes.TryGetValue("Mouse Y", out var dy);
            frameAxes["Mouse X"] = dx + screenPos.x - mouse.x;
            frameAxes["Mouse Y"] = dy + screenPos.y - mouse.y;
            mouse = screenPos;
        }
        public static void PressButton(string name) { buttonsDown.Add(name); }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void MouseButton(int button, bool down)
        {
            if (down) mouseDown[button] = true; else mouseUp[button] = true;
            mouseHeld[button] = down;
        }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void EndFrame()
        {
            buttonsDown.Clear();
            keysDown.Clear();
            frameAxes.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return HostInput.mouse; } }
        /// <summary>
        /// Names need no setup here: an unknown button gives false and an unknown axis 0, where
        /// Unity throws ArgumentException for names not defined in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return HostInput.buttonsDown.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return HostInput.keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return HostInput.mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return HostInput.mouseUp[button]; }
        /// <summary>
        /// Returns the raw value with no smoothing; Unity's GetAxis eases keyboard axes toward
        /// their target using gravity and sensitivity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            if (HostInput.frameAxes.TryGetValue(axisName, out var v)) return v;
            return HostInput.axes.TryGetValue(axisName, out v) ? v : 0f;
        }
    }
}

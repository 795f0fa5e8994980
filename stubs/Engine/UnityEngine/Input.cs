// Stand-in for UnityEngine.Input: fed by the player (stubs/Player) rather than by a device.
// Written for this project from the game's calls; not Unity's code.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Home = 278, Menu = 319 }

    public static class Input
    {
        static readonly bool[] s_Down = new bool[3], s_Held = new bool[3], s_Up = new bool[3];
        static KeyCode s_KeyDown;

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static bool anyKeyDown { get { return s_KeyDown != KeyCode.None || s_Down[0]; } }

        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButton(int button) { return s_Held[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeyDown == key; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return s_KeyDown == key; }

        // The player presses or releases the mouse button at a screen position for the next frame.
        public static void SetMouseButton(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (pressed) { s_Down[button] = true; s_Held[button] = true; }
            else { s_Up[button] = true; s_Held[button] = false; }
        }

        public static void SetKeyDown(KeyCode key) { s_KeyDown = key; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) { s_Down[i] = false; s_Up[i] = false; }
            s_KeyDown = KeyCode.None;
        }
    }
}

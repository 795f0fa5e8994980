// Stand-in for UnityEngine.Input: fed by the player (stubs/Player) rather than by a device.
// Written for this project from the game's calls; not Unity's code.
namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] s_Up = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }

        // The player presses or releases the mouse button at a screen position for the next frame.
        public static void SetMouseButton(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (!pressed) s_Up[button] = true;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) s_Up[i] = false;
        }
    }
}

// Stand-in for UnityEngine.GUILayout (immediate-mode debug GUI): nothing is drawn and nothing is
// pressed, so each call is a no-op that answers what an untouched control holds.
// Written for this project from the game's calls; not Unity's code.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Label(string text) { }
        public static bool Button(string text) { return false; }
        public static string TextField(string text) { return text; }
        public static bool Toggle(bool value, string text) { return value; }
    }
}

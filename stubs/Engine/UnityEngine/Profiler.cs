// Stand-in for UnityEngine.Profiler: there is no native memory to measure, so every object takes 0 bytes.
// Written for this project from the game's calls; not Unity's code.
namespace UnityEngine
{
    public static class Profiler
    {
        public static int GetRuntimeMemorySize(Object o) { return 0; }
    }
}

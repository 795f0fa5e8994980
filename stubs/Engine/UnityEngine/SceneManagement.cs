// Stand-in for UnityEngine.SceneManagement: scenes are built in code, so there is one scene, the
// active one, and loading a scene only records its name (see Application.LoadLevel).
// Written for this project from the callers (the tests name the namespace); not Unity's code.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName }; }

        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}

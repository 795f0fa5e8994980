// Stand-in for UnityEngine.Application and RuntimePlatform: the player runs as the Windows editor,
// dataPath is <repo>/001_Assets/src/Assets, persistentDataPath is $GAME_DATA_DIR (or a folder under
// the user's local app data), and there are no scene files: scenes are built in code, so loading a
// level loads nothing. Written for this project from the game's calls; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        static string s_RepoRoot;

        // Only a test sets another platform, for the code that acts on a device alone (App.OnApplicationFocus).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        // Frames per second the player runs at; -1 (Unity's default) lets the player choose.
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static string loadedLevelName { get; private set; } = "";

        // Set by Quit(); the player stops its loop when it sees it (or when `quitting` fires).
        public static bool isQuitting { get; set; }
        public static event Action quitting;

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Debug.Log("[app] Application.Quit()");
            Action handler = quitting;
            if (handler != null) handler();
        }

        // The repository: $GAME_REPO, else the first folder holding Game.csproj above the program or the
        // current directory.
        internal static string repoPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_REPO");
                if (!string.IsNullOrEmpty(env)) return Slashes(Path.GetFullPath(env));
                if (s_RepoRoot == null)
                    s_RepoRoot = FindRepo(AppContext.BaseDirectory) ?? FindRepo(Directory.GetCurrentDirectory()) ?? Directory.GetCurrentDirectory();
                return Slashes(s_RepoRoot);
            }
        }

        static string FindRepo(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
            return null;
        }

        public static string dataPath { get { return repoPath + "/001_Assets/src/Assets"; } }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        // $GAME_DATA_DIR when set (read on every use: each test run sets its own), else a folder
        // under the user's local application data. The folder is created.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
                    dir = Path.Combine(local, "GameClient");
                }
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return Slashes(dir).TrimEnd('/');
            }
        }

        static string Slashes(string path) { return path.Replace('\\', '/'); }

        public static void OpenURL(string url) { Debug.Log("[app] OpenURL " + url); }

        // Scenes are built in code: loading a level loads nothing and is done at once.
        public static void LoadLevel(string name) { loadedLevelName = name; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}

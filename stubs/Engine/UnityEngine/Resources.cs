// Stand-in for UnityEngine.Resources: Resources.Load("a/b") reads <repo>/001_Assets/res/Resources/a/b.bundle,
// a view bundle (see ViewBundle.cs) whose root is the prefab; asked for another type, that file answers
// as an asset bundle does (AssetBundle.cs). With no such file: null for a GameObject, a component or an
// untyped load (as in Unity), a blank asset for any other type (art is not shipped). Repeated loads
// answer the same object. Written for this project from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, AssetBundle> s_Files = new Dictionary<string, AssetBundle>();
        static readonly Dictionary<string, Object> s_Blanks = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string file = Path.GetFullPath(Application.repoPath + "/001_Assets/res/Resources/" + path + ".bundle");
            string name = Path.GetFileName(path);
            if (File.Exists(file))
            {
                AssetBundle bundle;
                if (!s_Files.TryGetValue(file, out bundle) || !bundle) s_Files[file] = bundle = AssetBundle.CreateFromFile(file);
                return bundle.Load(name, type);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            string key = path + "|" + type.FullName;
            Object blank;
            if (!s_Blanks.TryGetValue(key, out blank) || !blank) s_Blanks[key] = blank = AssetBundle.Blank(type, name);
            return blank;
        }

        // Nothing is loaded that could be freed; done at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }
    }
}

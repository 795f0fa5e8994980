// Stand-in for UnityEngine.AssetBundle (Unity 4 API): a bundle is one file. Asked for a GameObject,
// it answers the view its text describes (see ViewBundle.cs); asked for a component type, that
// component of the view (added if the view lacks it); asked for a TextAsset, the file's text; asked
// for any other kind (Texture, Material, Shader, AudioClip, Font, AnimationClip, ...), a blank asset
// of that type: art is not shipped. mainAsset is chosen by the bundle's folder: shader/ a Shader,
// texture/ a Texture2D, audio/ an AudioClip, conf/ and text/ a TextAsset, any other folder (ngui/,
// tk2dUI/, FX/, animation/, spriteCollection/, ...) a GameObject. Repeated loads answer the same
// object. Written for this project from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string m_Path;
        readonly byte[] m_Bytes;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
        Object m_MainAsset;

        internal AssetBundle(string path, byte[] bytes)
        {
            m_Path = path ?? "";
            m_Bytes = bytes ?? new byte[0];
            name = Path.GetFileNameWithoutExtension(m_Path);
        }

        public static AssetBundle CreateFromFile(string path)
        {
            if (path == null || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle(Path.GetFullPath(path), File.ReadAllBytes(path));
        }


        string Text { get { return WWW.Decode(m_Bytes); } }

        Type MainType
        {
            get
            {
                string folder = Path.GetFileName(Path.GetDirectoryName(m_Path) ?? "").ToLowerInvariant();
                switch (folder)
                {
                    case "shader": return typeof(Shader);
                    case "texture": return typeof(Texture2D);
                    case "audio": return typeof(AudioClip);
                    case "conf":
                    case "text": return typeof(TextAsset);
                    default: return typeof(GameObject);
                }
            }
        }

        public Object mainAsset
        {
            get
            {
                if (!m_MainAsset) m_MainAsset = Load(name, MainType);
                return m_MainAsset;
            }
        }

        public Object Load(string name) { return Load(name, MainType); }

        public Object Load(string name, Type type)
        {
            if (m_Destroyed) return null;
            if (type == null || type == typeof(Object)) type = MainType;
            string key = name + "|" + type.FullName;
            Object asset;
            if (m_Loaded.TryGetValue(key, out asset) && asset) return asset;
            asset = Make(name, type);
            if (!ReferenceEquals(asset, null)) m_Loaded[key] = asset;
            return asset;
        }

        Object Make(string name, Type type)
        {
            if (type == typeof(GameObject)) return ViewBundle.Build(Text, name);
            if (typeof(Component).IsAssignableFrom(type))
                return ViewBundle.AddPart((GameObject)Load(name, typeof(GameObject)), type);
            if (type == typeof(TextAsset)) return new TextAsset(Text) { name = name };
            return Blank(type, name);
        }

        // A blank asset of the type asked for, named name.
        internal static Object Blank(Type type, string name)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return ViewBundle.Build("", name);
            if (typeof(Component).IsAssignableFrom(type)) return ViewBundle.AddPart(ViewBundle.Build("", name), type);
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(Texture)) type = typeof(Texture2D);
            Object asset;
            try { asset = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                if (type.IsAbstract) return null;
                asset = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            catch (MemberAccessException) { return null; }
            asset.name = name;
            return asset;
        }


        public Object[] LoadAll() { return LoadAll(MainType); }

        public Object[] LoadAll(Type type) { return new[] { Load(name, type) }; }

        // Unload(true) also destroys what was loaded from the bundle; the bundle itself is gone after.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in m_Loaded.Values)
                {
                    if (asset is Component c) DestroyImmediate(c.gameObject);
                    else if (!(asset is Shader)) DestroyImmediate(asset);   // shaders are shared by name (Shader.Find)
                }
            m_Loaded.Clear();
            m_MainAsset = null;
            m_Destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}

// A view bundle: what stands here for a prefab in an asset bundle (ngui/*.bundle, tk2dUI/*.bundle, ...)
// or in Resources. Not a Unity type: the engine stand-in's own plain form of a prefab.
//
// The file is UTF-8 text, one statement a line:
//
//     # a comment; blank lines are skipped
//     LoginFrameNGUI UIPanel                       the root's components (a line with no ':' and no '-')
//     ServerList/ServerTmp: ServerItemScript UIEventListener
//                                                  a child path (made if missing) and its components
//     ServerList/Label:                            a child with no components of its own
//     -ServerList/ServerTmp                        '-' marks the child inactive (may carry ": components")
//     Spinner: rotateAxis speed=90 zAxis=1         a word NAME=VALUE is a value the prefab holds: it sets
//     Spinner: localPosition=0,200,0               that public field or property of the component named
//                                                  before it on the line (of the Transform if none is)
//
// A VALUE ("quoted" if it holds spaces) is read by the member's type: a number, true/false, an enum
// name, comma-separated numbers for a Vector2/3/4 or a Color, comma-separated items for an array or a
// List<>, the path from the root of an object for a GameObject (or a component of that type on it,
// added if missing), and a blank asset named VALUE for any other asset type (a material, a clip, ...).
// Values are set once every line has made its objects, before the references below are filled.
//
// Type names are resolved in every loaded assembly, by full name first, then by simple name; names
// may also be separated by commas. The root is named after the bundle (the file name).
//
// Then the references are set the way the prefab's inspector would have set them: for each component
// whose type is the game's (not the engine's), each public instance field still null is filled:
//   - a GameObject field: the descendant named like the field, or a new plain child of that name;
//   - a Transform or component field: that descendant or new child, carrying that component (added
//     if missing and the type can be instantiated); the child's own game components are then filled
//     in turn (at most 6 levels deep). A field of a game component type with no descendant of its
//     name points at that component on the object itself or above it, if there is one (an item's
//     reference to the view that owns it), which also keeps references from going round in circles;
//   - an array or List<> field: one element for each child of the descendant named like the field
//     (e.g. lines "Stars/0:" "Stars/1:" give a UISprite[] Stars two sprites), empty if there is none;
//     arrays and lists of other element types are empty;
//   - a string field: "" (as a deserialized prefab has).
//
// The result is a prefab: it is kept dormant under an inactive holder object, so none of its scripts
// run. Object.Instantiate(prefab) makes a live, active copy that gets Awake/OnEnable/Start;
// parenting the prefab itself under a live object brings it to life as well.
#pragma warning disable SYSLIB0050 // IsNotSerialized: the [NonSerialized] mark, as Instantiate reads it
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class ViewBundle
    {
        const int MaxDepth = 6;
        static GameObject s_Holder;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        static Transform Holder
        {
            get
            {
                if (!s_Holder)
                {
                    s_Holder = new GameObject("[prefabs]");
                    s_Holder.SetActive(false);
                }
                return s_Holder.transform;
            }
        }

        public static GameObject Build(string text, string name)
        {
            GameObject root = NewChild(Holder, name);
            var made = new List<Component>();
            var values = new List<KeyValuePair<object, string>>();
            foreach (string raw in (text ?? "").Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                bool inactive = line[0] == '-';
                if (inactive) line = line.Substring(1).Trim();
                int colon = line.IndexOf(':');
                GameObject target = root;
                string components = line;
                if (colon >= 0 || inactive)
                {
                    string path = colon >= 0 ? line.Substring(0, colon).Trim() : line;
                    components = colon >= 0 ? line.Substring(colon + 1) : "";
                    target = Child(root.transform, path);
                }
                object owner = target.transform;
                foreach (string word in Words(components))
                {
                    if (word.IndexOf('=') > 0) { values.Add(new KeyValuePair<object, string>(owner, word)); continue; }
                    foreach (string typeName in word.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Type t = FindType(typeName);
                        if (t == null) { Debug.LogWarning("[view] " + name + ": no component type " + typeName); continue; }
                        if (t == typeof(Transform)) { owner = target.transform; continue; }
                        if (!CanAdd(t)) { Debug.LogWarning("[view] " + name + ": cannot add " + typeName); continue; }
                        Component c = target.AddComponent(t);
                        made.Add(c);
                        owner = c;
                    }
                }
                if (inactive && target != root) target.SetActive(false);
            }
            foreach (var v in values) SetValue(root.transform, v.Key, v.Value, made, name);
            var done = new HashSet<Component>();
            foreach (Component c in made) Fill(c, 0, done);
            return root;
        }

        // The words of a line, split at blanks; a "quoted" word keeps its blanks.
        static List<string> Words(string line)
        {
            var words = new List<string>();
            var word = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (!quoted && (ch == ' ' || ch == '\t'))
                {
                    if (any) words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
                else { word.Append(ch); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }

        // Sets owner's public field or property NAME to VALUE, read by the member's type.
        static void SetValue(Transform root, object owner, string word, List<Component> made, string bundle)
        {
            int eq = word.IndexOf('=');
            string member = word.Substring(0, eq);
            Type type = owner.GetType();
            FieldInfo f = type.GetField(member, BindingFlags.Instance | BindingFlags.Public);
            PropertyInfo p = f == null ? type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
            if (f == null && (p == null || p.GetSetMethod() == null))
            {
                Debug.LogWarning("[view] " + bundle + ": " + type.Name + " has no member " + member);
                return;
            }
            object value;
            try { value = Parse(root, f != null ? f.FieldType : p.PropertyType, word.Substring(eq + 1), made); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                Debug.LogWarning("[view] " + bundle + ": " + word + ": " + e.Message);
                return;
            }
            if (f != null) f.SetValue(owner, value);
            else p.SetValue(owner, value);
        }

        static object Parse(Transform root, Type t, string s, List<Component> made)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
            string[] items = s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color))
            {
                var n = new float[4];
                n[3] = t == typeof(Color) ? 1f : 0f;
                for (int i = 0; i < items.Length && i < 4; i++) n[i] = float.Parse(items[i], System.Globalization.CultureInfo.InvariantCulture);
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                return new Color(n[0], n[1], n[2], n[3]);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = t.IsArray ? Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                {
                    object item = Parse(root, et, items[i].Trim(), made);
                    if (t.IsArray) list[i] = item;
                    else list.Add(item);
                }
                return list;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = Child(root, s);
                if (t == typeof(GameObject)) return go;
                if (t == typeof(Transform)) return go.transform;
                Component c = go.GetComponent(t);
                if (c == null && CanAdd(t)) made.Add(c = go.AddComponent(t));
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t)) return AssetBundle.Blank(t, s);
            throw new FormatException("cannot read a " + t.Name + " from " + s);
        }

        // Adds a component of that type to a view (unless it has one) and fills its references.
        internal static Component AddPart(GameObject view, Type type)
        {
            return view == null ? null : Attach(view, type, 0, new HashSet<Component>());
        }

        static GameObject NewChild(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        // The child at a slash-separated path, made where missing.
        static GameObject Child(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.Find(part);
                t = next != null ? next : NewChild(t, part).transform;
            }
            return t.gameObject;
        }

        // The nearest descendant of that name (breadth first), or null.
        static Transform Descendant(Transform t, string name)
        {
            var queue = new Queue<Transform>(t.m_Children);
            while (queue.Count > 0)
            {
                Transform c = queue.Dequeue();
                if (c.name == name) return c;
                foreach (Transform cc in c.m_Children) queue.Enqueue(cc);
            }
            return null;
        }

        // The nearest component of that type on the object or above it, or null.
        static Component Ancestor(Transform t, Type type)
        {
            for (; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static bool IsPart(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        static void Fill(Component c, int depth, HashSet<Component> done)
        {
            if (depth > MaxDepth || !done.Add(c) || IsEngine(c.GetType())) return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.IsNotSerialized || IsEngine(f.DeclaringType)) continue;
                if (!ReferenceEquals(f.GetValue(c), null)) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft == typeof(GameObject)) f.SetValue(c, (Descendant(c.transform, f.Name) ?? NewChild(c.transform, f.Name).transform).gameObject);
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    Transform child = Descendant(c.transform, f.Name);
                    Component part = child == null && !IsEngine(ft) ? Ancestor(c.transform, ft) : null;
                    if (part == null) part = Attach((child ?? NewChild(c.transform, f.Name).transform).gameObject, ft, depth, done);
                    if (part != null) f.SetValue(c, part);
                }
                else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    var items = new List<object>();
                    Transform holder = IsPart(et) ? Descendant(c.transform, f.Name) : null;
                    if (holder != null)
                        foreach (Transform child in holder.m_Children.ToArray())
                        {
                            object item = et == typeof(GameObject) ? child.gameObject : (object)Attach(child.gameObject, et, depth, done);
                            if (item != null) items.Add(item);
                        }
                    if (ft.IsArray)
                    {
                        Array array = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        f.SetValue(c, array);
                    }
                    else
                    {
                        var list = (IList)Activator.CreateInstance(ft);
                        foreach (object item in items) list.Add(item);
                        f.SetValue(c, list);
                    }
                }
            }
        }

        // The component of that type on go (added if missing and possible); go's own game components
        // are filled one level deeper.
        static Component Attach(GameObject go, Type type, int depth, HashSet<Component> done)
        {
            if (type == typeof(Transform)) return go.transform;
            Component part = go.GetComponent(type);
            if (part == null && CanAdd(type)) part = go.AddComponent(type);
            if (part == null) return null;
            foreach (Component other in go.m_Components.ToArray()) Fill(other, depth + 1, done);
            return part;
        }

        static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found) && found != null) return found;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in assemblies)
            {
                found = a.GetType(name, false);
                if (found != null && typeof(Component).IsAssignableFrom(found)) break;
                found = null;
            }
            if (found == null)
                foreach (Assembly a in assemblies)
                {
                    if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft")) continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                        if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                    if (found != null) break;
                }
            s_Types[name] = found;
            return found;
        }
    }
}

// Unity stand-in: UnityEngine.Resources and TextAsset: data files from the output's Resources folder, blank placeholders for
// art, and prefab placeholders from PrefabTable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // An asset is loaded once and the same object comes back each time, as in Unity.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (!s_Cache.TryGetValue(key, out asset) || !asset)
            {
                asset = Find(path, systemTypeInstance);
                if (asset != null)
                    s_Cache[key] = asset;
            }
            return asset;
        }

        static Object Find(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)) && PrefabTable.s_Entries.ContainsKey(path))
                return PrefabTable.Build(path);
            string name = LastPart(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindFile(path);
                if (file != null)
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (type == typeof(TextAsset) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                return null;
            // A missing asset of an art type gives a blank placeholder named after the path's last
            // part in this stub, unlike Unity, where Resources.Load gives null for any path with
            // no asset.
            return Placeholder(type, name);
        }

        internal static string LastPart(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        // A blank object of an art type (texture, sprite, material, audio clip) named after the path's last part.
        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract)
                return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        // Resources paths ignore case, as in Unity.
        static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
            }
            if (dir == null || !Directory.Exists(dir))
                return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get { return new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd(); }
        }
    }

    // The stand-in's table of prefab placeholders (not Unity API): a Resources path -> the script the prefab carries.
    public static class PrefabTable
    {
        const int MaxDepth = 3;

        internal sealed class Entry
        {
            internal string path;
            internal Type script;
            internal Action<GameObject> setup;
        }

        internal static readonly Dictionary<string, Entry> s_Entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string resourcesPath, Type scriptType, Action<GameObject> setup = null)
        {
            s_Entries[resourcesPath] = new Entry { path = resourcesPath, script = scriptType, setup = setup };
            Resources.s_Cache.Clear();
        }

        // For a setup: a child of a prefab asset named name, with the scripts, their references filled as the prefab's are.
        public static GameObject AddChild(GameObject parent, string name, params Type[] scripts)
        {
            GameObject child = new GameObject(name, true, true);
            child.m_Transform.Link(parent.m_Transform);
            foreach (Type script in scripts)
                Fill(child.AddComponent(script), child, 1);
            return child;
        }

        // An asset GameObject with the script; its serialized references are filled with blank objects, those of a
        // component type on a child named after the field; arrays and lists stay empty.
        internal static GameObject Build(string path)
        {
            Entry e = s_Entries[path];
            GameObject go = new GameObject(Resources.LastPart(e.path), true, true);
            if (e.script != null)
                Fill(go.AddComponent(e.script), go, 0);
            if (e.setup != null)
                e.setup(go);
            return go;
        }

        static void Fill(object target, GameObject owner, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Object.IsSerialized(f))
                        continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (ft.IsArray)
                            value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                            value = Activator.CreateInstance(ft);
                        else if (ft == typeof(string))
                            value = "";
                        else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                            value = depth < MaxDepth && !ft.IsAbstract ? Child(owner, f.Name, ft, depth) : null;
                        else if (typeof(Object).IsAssignableFrom(ft))
                            value = Resources.Placeholder(ft, f.Name);
                        else if (Object.IsSerializableClass(ft))
                            value = Object.NewInstance(ft);
                        f.SetValue(target, value);
                    }
                    if (value != null && Object.IsSerializableClass(ft) && depth < MaxDepth)
                        Fill(value, owner, depth + 1);
                }
            }
        }

        static object Child(GameObject owner, string name, Type type, int depth)
        {
            GameObject child = new GameObject(name, true, true);
            child.m_Transform.Link(owner.m_Transform);
            if (type == typeof(GameObject))
                return child;
            if (typeof(Transform).IsAssignableFrom(type))
                return child.m_Transform;
            Component c = child.AddComponent(type);
            Fill(c, child, depth + 1);
            return c;
        }
    }
}

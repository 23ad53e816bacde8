// Unity stand-in: UnityEngine.Object (name, the Unity null rule, Instantiate, Destroy, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Gives every engine object Unity's null rule, clones a whole GameObject tree field by field
    /// for Instantiate, and hands Destroy to PlayerLoop's end-of-frame queue. Instantiate accepts
    /// only a GameObject or a Component here, because Clone's first line casts anything else to
    /// Component. Unity would instead copy any other Object, such as a ScriptableObject.
    /// </summary>
    public class Object
    {
        string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        // A destroyed object compares equal to null and is false, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_Destroyed;
            bool yNull = (object)y == null || y.m_Destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        // Removed at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
                PlayerLoop.s_DestroyQueue.Add(obj);
        }

        // There are no scene loads here, so every object already lives on.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Only components on active GameObjects are searched. FindObjectOfType&lt;GameObject&gt;()
        /// therefore gives null in this stub, where Unity returns a GameObject.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && c is T t)
                        return t;
                }
            }
            return null;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
                c.m_GameObject.DestroyComponent(c);
            else
                obj.m_Destroyed = true;
        }

        // Deep copy of a GameObject tree: serialized fields of the components are copied and references into the
        // copied tree point at the copies. The copy is live even when the original is an asset.
        static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).m_GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map, 0);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.m_Transform.SetParent(parent, false);
            }
            else
            {
                copy.m_Transform.position = source.m_Transform.position;
                copy.m_Transform.rotation = source.m_Transform.rotation;
            }
            copy.RefreshTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false, source.m_Transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.m_Transform.CopyFrom(source.m_Transform);
            if (parent != null)
                go.m_Transform.Link(parent);
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CloneTree(child.m_GameObject, go.m_Transform, map);
            return go;
        }

        // The stand-in's own UI types keep their state in private fields, so all of theirs are copied; the game's
        // scripts get Unity's rule (public or [SerializeField]), other fields keep the values the constructor gave.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(own || IsSerialized(f)))
                        continue;
                    object value;
                    if (TryCopy(f.GetValue(source), map, depth, out value))
                        f.SetValue(target, value);
                }
            }
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // A null field of the game's own [Serializable] class stays null in the copy, where
            // Unity's serializer would give the copy a new instance of that class.
            if (value == null || value is string || value.GetType().IsValueType)
                return true;
            if (value is Object o)
            {
                Object copy;
                if (map.TryGetValue(o, out copy))
                    result = copy;
                return true;
            }
            Type t = value.GetType();
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                IList list = (IList)value;
                IList copy = t.IsArray ? Array.CreateInstance(t.GetElementType(), list.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < list.Count; i++)
                {
                    object element;
                    if (!TryCopy(list[i], map, depth, out element))
                        return false;
                    if (t.IsArray)
                        copy[i] = element;
                    else
                        copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (IsSerializableClass(t) && depth < 10)
            {
                result = NewInstance(t);
                CopyFields(value, result, map, depth + 1);
                return true;
            }
            return false;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false));
        }

        // A [Serializable] class of the game (not of .NET), which Unity serializes inline.
        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}

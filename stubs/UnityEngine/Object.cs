// Stand-in for Unity's Object (UnityEngine): names, Unity's null for destroyed objects, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? (c.m_GameObject != null ? c.m_GameObject.m_Name : null) : m_Name; }
            set { if (this is Component c) { if (c.m_GameObject != null) c.m_GameObject.m_Name = value; } else m_Name = value; }
        }

        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// Clones a GameObject's whole tree (or the tree holding a component) as Unity does.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only this overload exists here; Unity's overloads that take a parent, or a position
            // and rotation, are absent.
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return (T)(Object)Cloner.CloneTree(go, null);
            if (original is Component c) return (T)(Object)Cloner.CloneTree(c.m_GameObject, c);
            // Other Objects are copied member by member, so their lists and arrays are shared with
            // the original, but Unity copies serialized fields into new ones.
            var copy = (Object)Cloner.ShallowCopy(original);
            copy.m_Name = original.m_Name + "(Clone)";
            return (T)copy;
        }

        /// Destroys at the end of the frame (at once between frames): OnDisable/OnDestroy as Unity sends them.
        internal static void Destroy(Object obj) => EngineHost.Destroy(obj);
    }

    /// Instantiate's copying: clone tree, copy fields, point references inside the tree at the clones.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static object ShallowCopy(object o) => s_MemberwiseClone.Invoke(o, null);

        /// Instance fields declared from type up to (not including) stop.
        static FieldInfo[] Fields(Type type, Type stop)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static Object CloneTree(GameObject root, Component wanted)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var clone = CloneObject(root.transform, null, map, pairs).m_GameObject;
            clone.m_Name = root.m_Name + "(Clone)";
            // Every instance field is copied, including private, readonly and [NonSerialized]
            // ones, dictionaries and delegates, but Unity copies only serialized fields and leaves
            // the rest at their initial values.
            foreach (var (from, to) in pairs)
                foreach (var f in Fields(from.GetType(), typeof(Component)))
                    f.SetValue(to, Copy(f.GetValue(from), map));
            EngineHost.Created(clone);
            return wanted == null ? clone : (Object)map[wanted];
        }

        static Transform CloneObject(Transform src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var sgo = src.m_GameObject;
            var go = new GameObject(sgo.m_Name, src is RectTransform);
            go.tag = sgo.tag; go.layer = sgo.layer; go.m_ActiveSelf = sgo.m_ActiveSelf;
            var t = go.transform;
            t.CopyLocalValues(src);
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            map[sgo] = go; map[src] = t;
            foreach (var c in sgo.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.m_Children) CloneObject(child, t, map, pairs);
            return t;
        }

        /// Copies one field value the way Unity's serialized copy does: inner references remapped,
        /// lists, arrays, dictionaries and [Serializable] plain classes deep-copied.
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type) return v;
            if (v is Delegate d)
                return d.Target is Object target && map.TryGetValue(target, out var nt) && d.GetInvocationList().Length == 1
                    ? Delegate.CreateDelegate(t, nt, d.Method) : v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsValueType)
            {
                var fs = Fields(t, null);
                if (!HasReferences(t)) return v;
                var box = RuntimeHelpers.GetObjectValue(v);
                foreach (var f in fs) f.SetValue(box, Copy(f.GetValue(v), map));
                return box;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && (v is IList || v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IList l) foreach (var e in l) ((IList)n).Add(Copy(e, map));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[Copy(e.Key, map)] = Copy(e.Value, map);
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                foreach (var f in Fields(t, null)) f.SetValue(n, Copy(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        static readonly Dictionary<Type, bool> s_HasRefs = new Dictionary<Type, bool>();

        static bool HasReferences(Type t)
        {
            lock (s_HasRefs)
            {
                if (s_HasRefs.TryGetValue(t, out var r)) return r;
                s_HasRefs[t] = false;
                foreach (var f in Fields(t, null))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasReferences(f.FieldType))) r = true;
                return s_HasRefs[t] = r;
            }
        }
    }
}

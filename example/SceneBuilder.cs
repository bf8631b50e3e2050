// The start's scene: builds what Unity's scene file would hold. The objects, their components and
// their inspector values come from the data file src/Scene/<scene>.json; every other empty
// serialized reference gets a blank placeholder object (missing art), since Unity never leaves one null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public static class SceneBuilder
{
    /// <summary>
    /// Only members declared on the type itself; callers walk the base types themselves.
    /// </summary>
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    /// <summary>
    /// Limits how deep placeholders get their own empty fields filled, since each placeholder
    /// component can have empty references of its own.
    /// </summary>
    const int MaxDepth = 3;
    /// <summary>
    /// Types are looked up in the game scripts' assembly (the one holding X) and in the engine's.
    /// </summary>
    static readonly Assembly[] assemblies = { typeof(X).Assembly, typeof(GameObject).Assembly };
    /// <summary>
    /// Name-to-type cache, kept across builds.
    /// </summary>
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    static Dictionary<string, GameObject> named;
    /// <summary>
    /// The first game-script component of each type on a scene object, plus any Camera. Provide
    /// hands these out instead of making a new placeholder.
    /// </summary>
    static Dictionary<Type, Component> shared;
    /// <summary>
    /// Queue of objects whose empty serialized fields still need placeholders, each with the object
    /// that owns new children and its depth.
    /// </summary>
    static List<(object target, GameObject owner, int depth)> toFill;
    /// <summary>
    /// Fields the JSON set to null on purpose; Fill leaves these null.
    /// </summary>
    static HashSet<(object, string)> keptNull;
    /// <summary>Inspector values shared by every object of a type, as a prefab's are.</summary>
    static JsonElement typeValues;

    /// <summary>
    /// Tries the full type name first, then the short name, taking the first match across both
    /// assemblies. An unknown name throws; a found type is cached under the name that was asked
    /// for.
    /// </summary>
    public static Type FindType(string name)
    {
        if (types.TryGetValue(name, out Type t)) return t;
        t = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.FullName == name)
            ?? assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(x => x.Name == name);
        if (t == null) throw new ArgumentException("no type " + name);
        return types[name] = t;
    }

    public static void Build(string file)
    {
        // All per-build state is reset here. The file must have "types", "objects" and "prefabs"
        // sections, since GetProperty throws on a missing one.
        JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
        named = new Dictionary<string, GameObject>();
        shared = new Dictionary<Type, Component>();
        toFill = new List<(object, GameObject, int)>();
        keptNull = new HashSet<(object, string)>();
        typeValues = root.GetProperty("types");
        var specs = new List<(GameObject, JsonElement)>();

        EngineHost.BeginScene();
        // First pass: create every object and add its components, scene objects before prefabs.
        foreach (JsonProperty o in root.GetProperty("objects").EnumerateObject())
            Create(o.Name, o.Value, null, specs, false);
        foreach (JsonProperty o in root.GetProperty("prefabs").EnumerateObject())
            Create(o.Name, o.Value, null, specs, true);
        // Values after every object exists, so that "@Name" references resolve.
        foreach (var (go, spec) in specs) ApplyComponents(go, spec);
        // An index loop rather than foreach, because Fill and Provide append to toFill while it is
        // being walked. New placeholders get filled in turn until the queue stops growing.
        for (int n = 0; n < toFill.Count; n++) Fill(toFill[n].target, toFill[n].owner, toFill[n].depth);
        EngineHost.EndScene();
    }

    static GameObject Create(string name, JsonElement spec, Transform parent, List<(GameObject, JsonElement)> specs, bool prefab)
    {
        // Only a top-level prefab entry becomes an engine prefab; its children are plain objects
        // under it.
        GameObject go = prefab && parent == null ? EngineHost.CreatePrefab(name) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // Children of prefabs are not registered, so "@" cannot reach them.
        if (!prefab || parent == null) named[name] = go;
        if (spec.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
        if (spec.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
        // The position is an [x, y, z] array, read the same way as a Vector3 field.
        if (spec.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Convert(typeof(Vector3), pos, null, go, name, 0);
        if (spec.TryGetProperty("components", out JsonElement comps))
            foreach (JsonProperty c in comps.EnumerateObject())
            {
                // Components are added in this pass so that "@Name" references to them already
                // resolve when values are applied.
                Component comp = GetOrAdd(go, FindType(c.Name));
                // && binds before ||, so a Camera is shared even when it sits on a prefab, while
                // game-script components are shared only from scene objects. TryAdd keeps the
                // first one found.
                if (!prefab && comp.GetType().Assembly == typeof(X).Assembly || comp is Camera) shared.TryAdd(comp.GetType(), comp);
            }
        if (spec.TryGetProperty("children", out JsonElement children))
            foreach (JsonProperty c in children.EnumerateObject()) Create(c.Name, c.Value, go.transform, specs, prefab);
        // Active state is set after the children exist.
        if (spec.TryGetProperty("active", out JsonElement active)) go.SetActive(active.GetBoolean());
        // Added after the children, so each child comes before its parent in specs.
        specs.Add((go, spec));
        return go;
    }

    static void ApplyComponents(GameObject go, JsonElement spec)
    {
        if (!spec.TryGetProperty("components", out JsonElement comps)) return;
        foreach (JsonProperty c in comps.EnumerateObject())
        {
            Component comp = GetOrAdd(go, FindType(c.Name));
            // Only an object value sets fields; every listed component is queued for Fill at depth
            // 0 either way.
            if (c.Value.ValueKind == JsonValueKind.Object) ApplyFields(comp, c.Value, go, 0);
            toFill.Add((comp, go, 0));
        }
    }

    static Component GetOrAdd(GameObject go, Type t)
    {
        // The Transform that every object already has is returned instead of adding one.
        if (t == typeof(Transform)) return go.transform;
        // The generic GetComponent and AddComponent are called through reflection because the type
        // is only known at run time.
        Component c = (Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
        if (c != null) return c;
        c = (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
        // Only a newly added component gets the "types" defaults, at depth 1. They are applied
        // from its own type up to Component, so a base type's values override the derived type's
        // for the same field.
        for (Type b = t; b != typeof(Component); b = b.BaseType)
            if (typeValues.TryGetProperty(b.Name, out JsonElement values)) ApplyFields(c, values, go, 1);
        return c;
    }

    /// <summary>
    /// Fields the way Unity serializes them: public or marked [SerializeField], not readonly, not
    /// [NonSerialized] and not delegates. The walk stops at MonoBehaviour, Component or object.
    /// </summary>
    static IEnumerable<FieldInfo> Serialized(Type t)
    {
        for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Inst))
                if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    yield return f;
    }

    static void ApplyFields(object target, JsonElement spec, GameObject owner, int depth)
    {
        foreach (JsonProperty p in spec.EnumerateObject())
        {
            // Keys starting with $ are instructions for Convert, not fields.
            if (p.Name.StartsWith("$")) continue;
            FieldInfo f = null;
            // A field on the type or any base type wins. Otherwise a public property is used, and
            // if there is neither the call throws.
            for (Type t = target.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(p.Name, Inst);
            // A null written in the JSON is recorded even when it lands on a property.
            if (p.Value.ValueKind == JsonValueKind.Null) keptNull.Add((target, p.Name));
            // The current value is passed along so nested objects and components are filled in
            // place.
            if (f != null) { f.SetValue(target, Convert(f.FieldType, p.Value, f.GetValue(target), owner, p.Name, depth)); continue; }
            PropertyInfo prop = target.GetType().GetProperty(p.Name) ?? throw new ArgumentException(target.GetType().Name + " has no field " + p.Name);
            prop.SetValue(target, Convert(prop.PropertyType, p.Value, prop.GetValue(target), owner, p.Name, depth));
        }
    }

    /// <summary>A JSON value as a field of type t; objects and lists are filled in place where they exist.</summary>
    static object Convert(Type t, JsonElement v, object current, GameObject owner, string name, int depth)
    {
        // "@Name" becomes that object, or its component of type t, which is added if it is
        // missing.
        if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@")) return Reference(t, v.GetString().Substring(1));
        if (v.ValueKind == JsonValueKind.Null) return null;
        if (t == typeof(string)) return v.GetString();
        if (t == typeof(bool)) return v.GetBoolean();
        if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
        // Numbers are read as double and then converted, so 2.7 in an int field becomes 3.
        if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
        if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
        {
            float[] a = v.EnumerateArray().Select(e => (float)e.GetDouble()).ToArray();
            if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
            if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
            // Alpha defaults to 1, so [1, 0, 0] is opaque red.
            return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f);
        }
        // Handles arrays and List<T>. A number in place of an array makes that many placeholders:
        // 3 for a Transform[] named "points" makes child objects points0 to points2 under the
        // owner.
        Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        if (elem != null)
        {
            var items = new List<object>();
            if (v.ValueKind == JsonValueKind.Number)
                for (int n = 0; n < v.GetInt32(); n++) items.Add(Provide(elem, owner, name + n, depth));
            else
                foreach (JsonElement e in v.EnumerateArray()) items.Add(Convert(elem, e, null, owner, name + items.Count, depth));
            if (t.IsArray)
            {
                Array arr = Array.CreateInstance(elem, items.Count);
                for (int n = 0; n < items.Count; n++) arr.SetValue(items[n], n);
                return arr;
            }
            // The list type is created empty with its parameterless constructor.
            IList list = (IList)Activator.CreateInstance(t);
            foreach (object o in items) list.Add(o);
            return list;
        }
        // An object: a placeholder (or plain serialized class) with these field values.
        object target = current != null && !(current is UnityEngine.Object uo && uo == null) ? current : Provide(t, owner, name, depth);
        // A GameObject has no fields to set, but the $ instructions below still apply to it.
        object values = target is GameObject g ? null : target;
        // The $ instructions act on the value's own GameObject, or on the owner when the value is
        // a plain class.
        GameObject go = target as GameObject ?? (target as Component)?.gameObject ?? owner;
        if (v.TryGetProperty("$components", out JsonElement extra))
            foreach (JsonElement e in extra.EnumerateArray()) toFill.Add((GetOrAdd(go, FindType(e.GetString())), go, depth + 1));
        if (v.TryGetProperty("$active", out JsonElement act)) go.SetActive(act.GetBoolean());
        if (v.TryGetProperty("$listeners", out JsonElement ls))
            foreach (JsonElement l in ls.EnumerateArray()) AddListener(target, l.GetString());
        if (values != null) ApplyFields(values, v, go, depth + 1);
        return target;
    }

    /// <summary>
    /// A persistent listener on a UnityEvent, as the inspector wires one: "@Object/Type.Method" passes
    /// the event's arguments (or none where the method takes none); "@Object/Type.Method(arg)" a fixed one.
    /// </summary>
    static void AddListener(object evt, string spec)
    {
        // For "@Player/PlayerController.Jump(2)": slash is 7, dot is 24 and paren is 29, which
        // gives object "Player", type "PlayerController", method "Jump" and argument text "2".
        int slash = spec.IndexOf('/'), dot = spec.IndexOf('.', slash), paren = spec.IndexOf('(');
        Type type = FindType(spec.Substring(slash + 1, dot - slash - 1));
        object target = Reference(type, spec.Substring(1, slash - 1));
        string name = spec.Substring(dot + 1, (paren < 0 ? spec.Length : paren) - dot - 1);
        MethodInfo add = evt.GetType().GetMethod("AddListener");
        // The delegate type that the event's AddListener takes decides the listener's parameters.
        Type action = add.GetParameters()[0].ParameterType;
        ParameterExpression[] ps = action.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        // With a fixed argument, the first public method with that name and one parameter is used.
        // Otherwise it takes a method matching the event's parameter types, or else a
        // parameterless one.
        MethodInfo m = paren >= 0 ? type.GetMethods().First(x => x.Name == name && x.GetParameters().Length == 1)
            : type.GetMethod(name, ps.Select(p => p.Type).ToArray()) ?? type.GetMethod(name, Type.EmptyTypes);
        Expression[] args = paren >= 0
            ? new Expression[] { Expression.Constant(Convert(m.GetParameters()[0].ParameterType, JsonDocument.Parse(spec.Substring(paren + 1, spec.Length - paren - 2)).RootElement, null, null, name, 0)) }
            : m.GetParameters().Length == 0 ? new Expression[0] : ps;
        // The compiled lambda calls the method on the target, dropping the event's arguments when
        // the method takes a fixed one or none.
        add.Invoke(evt, new object[] { Expression.Lambda(action, Expression.Call(Expression.Constant(target), m, args), ps).Compile() });
    }

    static object Reference(Type t, string path)
    {
        // The name must be registered; an unknown one throws KeyNotFoundException.
        GameObject go = named[path];
        if (t == typeof(GameObject)) return go;
        return GetOrAdd(go, t);
    }

    /// <summary>
    /// For field types that cannot be added as they are, the component that a placeholder of that
    /// type gets instead.
    /// </summary>
    static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
    {
        { typeof(Collider), typeof(BoxCollider) }, { typeof(Renderer), typeof(MeshRenderer) },
        { typeof(UnityEngine.UI.Graphic), typeof(UnityEngine.UI.Image) }, { typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) },
        { typeof(UnityEngine.UI.Selectable), typeof(UnityEngine.UI.Button) }, { typeof(Behaviour), typeof(MonoBehaviour) },
    };

    /// <summary>A blank placeholder of type t: the shared scene object of that type, or a new one under owner.</summary>
    static object Provide(Type t, GameObject owner, string name, int depth)
    {
        // Non-Unity types get "" for strings, a default value for structs, and a new instance for
        // classes. A class instance is queued for Fill one level deeper.
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            object plain = Activator.CreateInstance(t);
            toFill.Add((plain, owner, depth + 1));
            return plain;
        }
        // A shared scene component of exactly that type is reused rather than duplicated.
        if (shared.TryGetValue(t, out Component s)) return s;
        if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
        {
            // Assets are created blank and named after the field; a RenderTexture is given a 540
            // by 960 size with a 24-bit depth buffer.
            var asset = (UnityEngine.Object)(t == typeof(RenderTexture) ? new RenderTexture(540, 960, 24) : Activator.CreateInstance(t));
            asset.name = name;
            return asset;
        }
        // Components and GameObjects get a new child of the owner whose transform is a
        // RectTransform.
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (owner != null) go.transform.SetParent(owner.transform);
        if (t == typeof(GameObject)) return go;
        if (concrete.TryGetValue(t, out Type c)) t = c;
        Component comp = GetOrAdd(go, t);
        // Only placeholders below MaxDepth are queued, so a chain of placeholders stops growing at
        // depth 3.
        if (depth < MaxDepth) toFill.Add((comp, go, depth + 1));
        return comp;
    }

    /// <summary>Unity never leaves a serialized field null: fills the empty ones with placeholders.</summary>
    static void Fill(object target, GameObject owner, int depth)
    {
        foreach (FieldInfo f in Serialized(target.GetType()))
        {
            Type t = f.FieldType;
            object v = f.GetValue(target);
            if (keptNull.Contains((target, f.Name))) continue;
            // Primitives, enums and structs are left as they are.
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && !t.IsGenericType)) continue;
            if (t == typeof(string)) { if (v == null) f.SetValue(target, ""); continue; }
            Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                // A null list becomes an empty one; null or destroyed entries of an existing list
                // are replaced with placeholders named after the field and index.
                if (v == null) f.SetValue(target, v = t.IsArray ? Array.CreateInstance(elem, 0) : Activator.CreateInstance(t));
                IList list = (IList)v;
                for (int n = 0; n < list.Count; n++)
                    if (list[n] == null || list[n] is UnityEngine.Object o && o == null) list[n] = Provide(elem, owner, f.Name + n, depth);
                continue;
            }
            if (v == null || v is UnityEngine.Object u && u == null)
            {
                // At MaxDepth a Unity reference is filled only when a shared scene component can
                // stand in. A plain class is filled only when it is [Serializable] and still below
                // MaxDepth.
                if (typeof(UnityEngine.Object).IsAssignableFrom(t) && depth >= MaxDepth && !shared.ContainsKey(t)) continue;
                if (!typeof(UnityEngine.Object).IsAssignableFrom(t) && (!t.IsSerializable || depth >= MaxDepth)) continue;
                f.SetValue(target, Provide(t, owner, f.Name, depth));
            }
        }
    }

    /// <summary>Every component of type t in the scene, inactive and spawned ones included, in creation order.</summary>
    public static List<Component> FindAll(Type t)
    {
        var list = new List<Component>();
        foreach (GameObject go in EngineHost.s_GameObjects)
            if (go.IsLive) list.AddRange(go.m_Components.Where(c => t.IsInstanceOfType(c)));
        return list;
    }
}

// Part of the stand-in for the Unity engine: UnityEngine.Object (with Unity's null semantics), GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, and the serializer's filling-in of null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    static int lastId;
    static readonly Dictionary<int, WeakReference<Object>> byId = new();
    readonly int id = ++lastId;
    string objectName;
    internal bool destroyed;

    public Object() { byId[id] = new WeakReference<Object>(this); }
    // The live object of an instance id, for the serializer's object references; null for 0, a dead or destroyed one.
    internal static Object FindById(int id) => byId.TryGetValue(id, out var w) && w.TryGetTarget(out var o) && o ? o : null;

    public virtual string name { get => objectName; set => objectName = value; }
    public int GetInstanceID() => id;
    internal virtual bool IsActive => true;

    public static void Destroy(Object obj, float t = 0f) { if (obj) EngineHost.ScheduleDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (obj) EngineHost.DestroyNow(obj); }
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object[] FindObjectsOfType(Type type) =>
        EngineHost.objects.Where(o => !o.destroyed && type.IsInstanceOfType(o) && o.IsActive).ToArray();

    // Unity: a destroyed object compares equal to null; two live objects are equal only when they are the same.
    public static bool operator ==(Object a, Object b) =>
        a is null ? b is null || b.destroyed : b is null ? a.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => id;
    public override string ToString() => $"{name} ({GetType().FullName})";
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    bool active = true;
    int layerIndex;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
        this.name = name;
        EngineHost.Register(this);
        Attach(new Transform());
    }
    public Transform transform => (Transform)components[0];
    /// <summary>
    /// Any string is accepted as a tag here, and CompareTag only compares strings, whereas Unity
    /// throws when an undefined tag is assigned and logs an error when CompareTag is given one.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool CompareTag(string tag) => this.tag == tag;
    /// <summary>
    /// An out-of-range layer is silently wrapped by the mask, so 33 becomes 1 and -1 becomes 31,
    /// whereas Unity logs an error for a layer outside 0 to 31.
    /// </summary>
    public int layer { get => layerIndex; set => layerIndex = value & 31; }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    internal override bool IsActive => activeInHierarchy;
    public void SetActive(bool value)
    {
        if (active == value || destroyed) return;
        bool before = activeInHierarchy;
        active = value;
        if (before != activeInHierarchy) EngineHost.Activate(this, !before);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
        {
            Debug.LogError($"AddComponent: cannot add a component of type {type.Name} to '{name}'.");
            return null;
        }
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
        if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
        {
            Debug.LogError($"Can't add component '{type.Name}' to {name} because such a component is already added to the game object!");
            return null;
        }
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        return c;
    }
    void Attach(Component c)
    {
        c.owner = this;
        components.Add(c);
        EngineHost.Register(c);
        UnitySerializer.Init(c);
        if (c is MonoBehaviour b && activeInHierarchy) EngineHost.Wake(b);
    }

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    public T GetComponentInChildren<T>(bool includeInactive = false) => Down(includeInactive).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Down(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
    public T GetComponentInParent<T>() => Up(false).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => Up(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();

    internal IEnumerable<GameObject> Down(bool includeInactive)
    {
        if (!includeInactive && !activeInHierarchy) yield break;
        yield return this;
        foreach (var child in transform.children.ToArray())
            foreach (var g in child.gameObject.Down(includeInactive)) yield return g;
    }
    internal IEnumerable<GameObject> Up(bool includeInactive)
    {
        for (var t = transform; t != null; t = t.parent)
            if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
    }
}

public class Component : Object
{
    internal GameObject owner;
    public GameObject gameObject => owner;
    public Transform transform => owner.transform;
    public override string name { get => owner?.name; set => owner.name = value; }
    internal override bool IsActive => owner.activeInHierarchy;
    public string tag { get => owner.tag; set => owner.tag = value; }
    public bool CompareTag(string tag) => owner.CompareTag(tag);
    public Component GetComponent(Type type) => owner.GetComponent(type);
    public T GetComponent<T>() => owner.GetComponent<T>();
    public T[] GetComponents<T>() => owner.GetComponents<T>();
    public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
    public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
}

public class Behaviour : Component
{
    bool on = true;
    public bool enabled
    {
        get => on;
        set
        {
            if (on == value) return;
            on = value;
            if (this is MonoBehaviour b && b.awoken && !destroyed && owner.activeInHierarchy) EngineHost.Enable(b, value);
        }
    }
    public bool isActiveAndEnabled => on && owner != null && owner.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started, live;
    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopCoroutines(c => c == routine); }
    public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(c => c.owner == this && c.root == routine);
    public void StopAllCoroutines() => EngineHost.StopCoroutines(c => c.owner == this);
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    public static ScriptableObject CreateInstance(Type type)
    {
        var so = (ScriptableObject)Activator.CreateInstance(type, true);
        so.name = "";
        EngineHost.Register(so);
        UnitySerializer.Init(so);
        EngineHost.Send(so, "Awake");
        EngineHost.Send(so, "OnEnable");
        return so;
    }
}

// What Unity's serializer serializes, and how it fills in null serialized fields of new components and assets.
static class UnitySerializer
{
    static readonly Dictionary<Type, FieldInfo[]> fields = new();
    const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static FieldInfo[] Fields(Type type)
    {
        if (fields.TryGetValue(type, out var r)) return r;
        var list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            list.InsertRange(0, t.GetFields(Declared).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType, false)));
        return fields[type] = list.ToArray();
    }

    internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

    static bool IsSerializable(Type t, bool element)
    {
        var e = ElementType(t);
        if (e != null) return !element && (!t.IsArray || t.GetArrayRank() == 1) && IsSerializable(e, true);
        return t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr) || t.IsEnum || t == typeof(string)
            || typeof(Object).IsAssignableFrom(t)
            || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
               && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
    }

    internal static object Empty(Type t) => t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
        : t == typeof(AnimationCurve) ? new AnimationCurve() : IsList(t) ? Activator.CreateInstance(t) : null;

    internal static void Init(object o, int depth = 0)
    {
        foreach (var f in Fields(o.GetType()))
        {
            var t = f.FieldType;
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
            var v = Empty(t);
            if (v == null && depth < 7)
            {
                var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                v = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
                Init(v, depth + 1);
            }
            if (v != null) f.SetValue(o, v);
        }
    }
}

// Part of the stand-in for the Unity engine: rendering and asset types as plain data (Mesh, MeshFilter, Renderer,
// Material, MaterialPropertyBlock, Shader, Texture, Sprite, AnimationClip, Light, RenderSettings, Camera) and the
// audio types as blank placeholders. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Mesh : Object
{
    public Bounds bounds { get; set; }
}

public class MeshFilter : Component
{
    Mesh instance;
    public Mesh sharedMesh { get; set; }
    // Unity: reading mesh gives this filter its own copy of the shared mesh, once.
    public Mesh mesh
    {
        get
        {
            if (!sharedMesh || sharedMesh != instance)
                sharedMesh = instance = new Mesh { name = sharedMesh ? sharedMesh.name + " Instance" : "", bounds = sharedMesh ? sharedMesh.bounds : default };
            return sharedMesh;
        }
        set => sharedMesh = instance = value;
    }
}

public class Renderer : Component
{
    Material[] shared = new Material[0];
    bool[] instanced = new bool[0];
    readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
    public bool enabled { get; set; } = true;
    public Material sharedMaterial
    {
        get => shared.Length > 0 ? shared[0] : null;
        set { if (shared.Length == 0) sharedMaterials = new[] { value }; else { shared[0] = value; instanced[0] = false; } }
    }
    public Material[] sharedMaterials
    {
        get => (Material[])shared.Clone();
        set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = new bool[shared.Length]; }
    }
    // Unity: reading material(s) gives this renderer its own copies of the shared materials, once.
    public Material material { get { Instance(0); return sharedMaterial; } set => sharedMaterial = value; }
    public Material[] materials
    {
        get { for (int i = 0; i < shared.Length; i++) Instance(i); return sharedMaterials; }
        set { sharedMaterials = value; instanced = Enumerable.Repeat(true, shared.Length).ToArray(); }
    }
    void Instance(int i)
    {
        if (i >= shared.Length || instanced[i] || !shared[i]) return;
        shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
        instanced[i] = true;
    }
    public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(block);
    public void SetPropertyBlock(MaterialPropertyBlock properties)
    {
        if (properties == null) block.Clear(); else block.CopyFrom(properties);
    }
    internal virtual Mesh ShapeMesh => null;
    public Bounds bounds
    {
        get { var m = ShapeMesh; return m ? Physics.Box(transform, m.bounds.center, m.bounds.size) : new(transform.position, Vector3.zero); }
    }
}

public class MeshRenderer : Renderer
{
    internal override Mesh ShapeMesh => GetComponent<MeshFilter>()?.sharedMesh;
}

public class SkinnedMeshRenderer : Renderer
{
    public Mesh sharedMesh { get; set; }
    internal override Mesh ShapeMesh => sharedMesh;
}

// Named shader properties, stored by Shader.PropertyToID; a Material keeps its own properties in one too.
public sealed class MaterialPropertyBlock
{
    internal readonly Dictionary<int, object> values = new();
    internal T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;
    internal void CopyFrom(MaterialPropertyBlock o) { values.Clear(); foreach (var kv in o.values) values[kv.Key] = kv.Value; }
    public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
    public void SetFloat(int nameID, float value) => values[nameID] = value;
    public float GetFloat(string name) => Get<float>(Shader.PropertyToID(name));
    public float GetFloat(int nameID) => Get<float>(nameID);
    public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
    public void SetColor(int nameID, Color value) => values[nameID] = value;
    public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
    public Color GetColor(int nameID) => Get<Color>(nameID);
    public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
    public void SetTexture(int nameID, Texture value) => values[nameID] = value;
    public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
    public Texture GetTexture(int nameID) => Get<Texture>(nameID);
    public bool isEmpty => values.Count == 0;
    public void Clear() => values.Clear();
}

public class Material : Object
{
    internal readonly MaterialPropertyBlock store = new MaterialPropertyBlock();
    public Material(Shader shader) { this.shader = shader; name = ""; }
    public Material(Material source) { shader = source.shader; name = source.name; store.CopyFrom(source.store); }
    public Shader shader { get; set; }
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    // The stand-in's shaders list no properties: a material has those that were set on it.
    public bool HasProperty(string name) => store.values.ContainsKey(Shader.PropertyToID(name));
    public bool HasProperty(int nameID) => store.values.ContainsKey(nameID);
    public void SetFloat(string name, float value) => store.SetFloat(name, value);
    public void SetFloat(int nameID, float value) => store.SetFloat(nameID, value);
    public float GetFloat(string name) => store.GetFloat(name);
    public float GetFloat(int nameID) => store.GetFloat(nameID);
    public void SetInt(string name, int value) => store.SetFloat(name, value);
    public void SetInt(int nameID, int value) => store.SetFloat(nameID, value);
    public void SetColor(string name, Color value) => store.SetColor(name, value);
    public void SetColor(int nameID, Color value) => store.SetColor(nameID, value);
    public Color GetColor(string name) => store.GetColor(name);
    public Color GetColor(int nameID) => store.GetColor(nameID);
    public void SetTexture(string name, Texture value) => store.SetTexture(name, value);
    public void SetTexture(int nameID, Texture value) => store.SetTexture(nameID, value);
    public Texture GetTexture(string name) => store.GetTexture(name);
    public Texture GetTexture(int nameID) => store.GetTexture(nameID);
}

public sealed class Shader : Object
{
    static readonly Dictionary<string, int> ids = new();
    static readonly Dictionary<string, Shader> shaders = new();
    Shader() { }
    /// <summary>
    /// Any name gives a shader here, made and cached on the first call for that name, so Find never
    /// returns null; Unity returns null for a shader it cannot find.
    /// </summary>
    public static Shader Find(string name) =>
        shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
    public static int PropertyToID(string name)
    {
        lock (ids) return ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
    }
}

public class Texture : Object
{
    public virtual int width { get; set; }
    public virtual int height { get; set; }
}

public class Texture2D : Texture
{
    public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
}

public sealed class Sprite : Object { }

public sealed class AnimationClip : Object
{
    // Unity reads the length from the clip's curves; a placeholder clip is given it.
    public float length { get; set; }
    public float frameRate { get; set; } = 60;
}

public sealed class AudioClip : Object { }
public sealed class AudioSource : Behaviour { }

public sealed class Light : Behaviour
{
    public Color color { get; set; } = Color.white;
    public float intensity { get; set; } = 1;
}

public static class RenderSettings
{
    public static Color ambientLight { get; set; }
    public static Material skybox { get; set; }
    public static bool fog { get; set; }
    public static Color fogColor { get; set; }
    static RenderSettings() => Reset();
    internal static void Reset()
    {
        ambientLight = new Color(0.212f, 0.227f, 0.259f); skybox = null; fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f);
    }
}

public sealed class Camera : Behaviour
{
    public float fieldOfView { get; set; } = 60;
    public float nearClipPlane { get; set; } = 0.3f;
    /// <summary>
    /// Taken from the fixed Screen size, so 1920/1080, and read-only here; Unity's Camera.aspect
    /// can also be set.
    /// </summary>
    public float aspect => (float)Screen.width / Screen.height;
    // Unity: the first enabled camera on an active object tagged "MainCamera".
    public static Camera main =>
        EngineHost.objects.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

    public Ray ScreenPointToRay(Vector3 pos)
    {
        float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        var local = new Vector3((2 * pos.x / Screen.width - 1) * tan * aspect, (2 * pos.y / Screen.height - 1) * tan, 1);
        var dir = transform.rotation * local;
        return new(transform.position + dir * nearClipPlane, dir);
    }
}

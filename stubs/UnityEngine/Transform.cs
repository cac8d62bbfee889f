// Part of the stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale).
// World maths compose position, rotation and scale per level, as Unity does for unskewed hierarchies.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal readonly List<Transform> children = new();
    Transform parentTransform;
    Quaternion localRot = Quaternion.identity;
    internal Transform() { }

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    public Transform parent { get => parentTransform; set => SetParent(value, true); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Vector3 position
    {
        get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
        set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
        set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        if (p == parentTransform) return;
        for (var t = p; t != null; t = t.parentTransform)
            if (t == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
        Vector3 pos = position; Quaternion rot = rotation;
        bool wasActive = gameObject.activeInHierarchy;
        Detach();
        parentTransform = p;
        p?.children.Add(this);
        // Only position and rotation are put back, so the local scale keeps its old value and the
        // world scale changes under a scaled parent; Unity also adjusts localScale here to keep
        // the world scale when worldPositionStays is true.
        if (worldPositionStays) { position = pos; rotation = rot; }
        if (wasActive != gameObject.activeInHierarchy) EngineHost.Activate(gameObject, !wasActive);
    }
    internal void Detach() { parentTransform?.children.Remove(this); parentTransform = null; }

    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
            if ((t = t?.children.FirstOrDefault(c => c.name == part)) == null) return null;
        return t;
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        var local = localPosition + localRot * Vector3.Scale(localScale, p);
        return parentTransform is null ? local : parentTransform.TransformPoint(local);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
        var s = localScale;
        return Vector3.Scale(Quaternion.Inverse(localRot) * (p - localPosition), new Vector3(1 / s.x, 1 / s.y, 1 / s.z));
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        var d = worldPosition - position;
        if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
    }
    public void Rotate(Vector3 eulers) => localRotation = localRot * Quaternion.Euler(eulers);
    public void Translate(Vector3 translation) => position += TransformDirection(translation);
}

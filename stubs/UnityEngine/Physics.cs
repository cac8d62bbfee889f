// Part of the stand-in for the Unity engine: plain physics. Every collider is an axis-aligned box in world space
// (the box enclosing its shape as the transform places it); rays and sphere casts hit those boxes; a non-kinematic
// Rigidbody integrates velocity and gravity each fixed step without collision response; CharacterController.Move
// moves its transform and reports the colliders it then overlaps. After each fixed step, a trigger and another
// collider that start or stop overlapping are told OnTriggerEnter or OnTriggerExit, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using QTI = UnityEngine.QueryTriggerInteraction;

namespace UnityEngine;

public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

public struct RaycastHit
{
    public Collider collider { get; internal set; }
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Transform transform => collider?.transform;
    public Rigidbody rigidbody => collider?.attachedRigidbody;
}

public static class Physics
{
    public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
    public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    public static bool queriesHitTriggers { get; set; } = true;
    static readonly HashSet<(int, int)> ignored = new();
    static Dictionary<(int, int), (Collider, Collider)> touching = new();

    internal static void Reset() { ignored.Clear(); touching.Clear(); gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; }

    static (int, int) Pair(Collider a, Collider b) =>
        a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
    public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
    {
        if (ignore) ignored.Add(Pair(collider1, collider2)); else ignored.Remove(Pair(collider1, collider2));
    }
    public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains(Pair(collider1, collider2));

    internal static IEnumerable<Collider> Colliders() =>
        EngineHost.objects.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.HasShape).ToArray();

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QTI queryTriggerInteraction = QTI.UseGlobal) =>
        Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
        int layerMask = DefaultRaycastLayers, QTI queryTriggerInteraction = QTI.UseGlobal) =>
        SphereCast(origin, 0, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QTI queryTriggerInteraction = QTI.UseGlobal) =>
        Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QTI queryTriggerInteraction = QTI.UseGlobal) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

    public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
        int layerMask = DefaultRaycastLayers, QTI queryTriggerInteraction = QTI.UseGlobal)
    {
        int n = 0;
        foreach (var h in Cast(origin, 0, direction, maxDistance, layerMask, queryTriggerInteraction))
            if (n < results.Length) results[n++] = h;
        return n;
    }
    public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
        QTI queryTriggerInteraction = QTI.UseGlobal) =>
        RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

    public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
        int layerMask = DefaultRaycastLayers, QTI queryTriggerInteraction = QTI.UseGlobal)
    {
        var hits = Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction);
        hitInfo = hits.FirstOrDefault();
        return hits.Count > 0;
    }

    // Hits sorted by distance. Like Unity, colliders the ray (or sphere) starts inside are not hit.
    static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QTI q)
    {
        var hits = new List<RaycastHit>();
        var d = direction.normalized;
        if (d == Vector3.zero) return hits;
        bool triggers = q == QTI.Collide || q == QTI.UseGlobal && queriesHitTriggers;
        foreach (var c in Colliders())
        {
            if ((layerMask & 1 << c.gameObject.layer) == 0 || c.isTrigger && !triggers) continue;
            var b = c.bounds;
            b.Expand(radius * 2);
            if (Enter(b, origin, d, out float t, out var normal) && t <= maxDistance)
                hits.Add(new RaycastHit { collider = c, distance = t, normal = normal, point = origin + d * t - normal * radius });
        }
        hits.Sort((x, y) => x.distance.CompareTo(y.distance));
        return hits;
    }

    static bool Enter(Bounds b, Vector3 o, Vector3 d, out float tEnter, out Vector3 normal)
    {
        float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
        normal = Vector3.zero;
        Vector3 lo = b.min, hi = b.max;
        for (int i = 0; i < 3; i++)
        {
            if (MathF.Abs(d[i]) < 1e-9f)
            {
                if (o[i] < lo[i] || o[i] > hi[i]) { tEnter = 0; return false; }
                continue;
            }
            float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > tMin) { tMin = t1; normal = Vector3.zero; normal[i] = -MathF.Sign(d[i]); }
            tMax = MathF.Min(tMax, t2);
        }
        tEnter = tMin;
        return tMin >= 0 && tMin <= tMax;
    }

    internal static void Step(float dt)
    {
        foreach (var rb in EngineHost.objects.OfType<Rigidbody>().ToArray())
            if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
        Triggers();
    }

    // A pair counts while a trigger and another collider overlap, at least one of them with a Rigidbody and not both
    // on the same one; a pair that ends, a collider of it destroyed or disabled too, is told OnTriggerExit.
    static void Triggers()
    {
        var now = new Dictionary<(int, int), (Collider, Collider)>();
        var all = Colliders().ToArray();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
            {
                Collider a = all[i], b = all[j];
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if ((a.isTrigger || b.isTrigger) && (ra || rb) && ra != rb && !GetIgnoreCollision(a, b) && a.bounds.Intersects(b.bounds))
                    now[Pair(a, b)] = (a, b);
            }
        // Only enter and exit are sent. Unlike Unity, OnTriggerStay is never sent while a pair
        // keeps overlapping, and solid colliders get no OnCollisionEnter, OnCollisionStay or
        // OnCollisionExit.
        foreach (var p in touching) if (!now.ContainsKey(p.Key)) Tell("OnTriggerExit", p.Value);
        var entered = now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToArray();
        touching = now;
        foreach (var p in entered) Tell("OnTriggerEnter", p);
    }

    // Each collider's object, and its Rigidbody's object where that differs, is told of the other collider.
    static void Tell(string message, (Collider a, Collider b) pair)
    {
        foreach (var (self, other) in new[] { pair, (pair.b, pair.a) })
        {
            if (!self) continue;
            var body = self.attachedRigidbody;
            foreach (var go in new[] { self.gameObject, body ? body.gameObject : self.gameObject }.Distinct())
                foreach (var m in go.GetComponents<MonoBehaviour>()) EngineHost.Send(m, message, other);
        }
    }

    // The box enclosing a box of the given centre and size in the transform's space.
    internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
    {
        var r = t.rotation;
        var e = Vector3.Scale(size, t.lossyScale) * 0.5f;
        Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
        var ext = new Vector3(MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x), MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y),
            MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
        return new(t.TransformPoint(center), ext * 2);
    }
}

public class Collider : Component
{
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
    public Rigidbody attachedRigidbody => gameObject.Up(true).Select(g => g.GetComponent<Rigidbody>()).FirstOrDefault(r => r != null);
    public virtual Bounds bounds => new(transform.position, Vector3.zero);
    internal virtual bool HasShape => true;
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    public override Bounds bounds => Physics.Box(transform, center, size);
}

public class SphereCollider : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
    /// <summary>
    /// The diameter is scaled on each axis by lossyScale, so a scale of (1,3,1) gives a box three
    /// times as tall as it is wide. Unity scales a sphere's radius by the largest scale component
    /// instead, so the sphere stays round.
    /// </summary>
    public override Bounds bounds => Physics.Box(transform, center, Vector3.one * (radius * 2));
}

public class MeshCollider : Collider
{
    public Mesh sharedMesh { get; set; }
    public bool convex { get; set; }
    internal override bool HasShape => sharedMesh;
    public override Bounds bounds => sharedMesh ? Physics.Box(transform, sharedMesh.bounds.center, sharedMesh.bounds.size) : base.bounds;
}

public class ControllerColliderHit
{
    public CharacterController controller { get; internal set; }
    public Collider collider { get; internal set; }
    public GameObject gameObject => collider?.gameObject;
    public Vector3 point { get; internal set; }
    public Vector3 normal { get; internal set; }
    public Vector3 moveDirection { get; internal set; }
    public float moveLength { get; internal set; }
}

public class CharacterController : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
    public float height { get; set; } = 2f;
    public Vector3 velocity { get; private set; }
    public bool isGrounded => (collisionFlags & CollisionFlags.Below) != 0;
    public CollisionFlags collisionFlags { get; private set; }
    public override Bounds bounds => Physics.Box(transform, center, new Vector3(radius * 2, MathF.Max(height, radius * 2), radius * 2));

    // Moves without penetration resolution; each overlapped solid collider is reported to this object's scripts.
    public CollisionFlags Move(Vector3 motion)
    {
        float dt = Time.deltaTime;
        transform.position += motion;
        velocity = dt > 0 ? motion / dt : Vector3.zero;
        var flags = CollisionFlags.None;
        var me = bounds;
        foreach (var c in Physics.Colliders())
        {
            if (c == this || c.isTrigger || c.gameObject == gameObject || Physics.GetIgnoreCollision(this, c)) continue;
            var other = c.bounds;
            if (!me.Intersects(other)) continue;
            var flag = other.max.y <= me.center.y ? CollisionFlags.Below : other.min.y >= me.center.y ? CollisionFlags.Above : CollisionFlags.Sides;
            flags |= flag;
            var point = other.ClosestPoint(me.center);
            var hit = new ControllerColliderHit
            {
                controller = this, collider = c, point = point, moveDirection = motion.normalized, moveLength = motion.magnitude,
                normal = flag == CollisionFlags.Below ? Vector3.up : flag == CollisionFlags.Above ? Vector3.down : (me.center - point).normalized,
            };
            foreach (var b in gameObject.GetComponents<MonoBehaviour>()) EngineHost.Send(b, "OnControllerColliderHit", hit);
        }
        return collisionFlags = flags;
    }
}

public class Rigidbody : Component
{
    Vector3 linear, angular;
    bool sleeping;
    public float mass { get; set; } = 1;
    public bool useGravity { get; set; } = true;
    public bool isKinematic { get; set; }
    public float sleepThreshold { get; set; } = 0.005f;
    public float maxAngularVelocity { get; set; } = 7;
    public float maxDepenetrationVelocity { get; set; } = 1e10f;
    public Vector3 velocity { get => linear; set { linear = value; if (value != Vector3.zero) sleeping = false; } }
    public Vector3 angularVelocity { get => angular; set { angular = value; if (value != Vector3.zero) sleeping = false; } }
    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    /// <summary>
    /// The centre of mass is always the transform's position here, so a force at the pivot in
    /// AddForceAtPosition adds no torque. Unity derives the centre of mass from the attached
    /// colliders unless it is set.
    /// </summary>
    public Vector3 worldCenterOfMass => transform.position;
    /// <summary>
    /// Both moves take effect at once by setting the transform, whereas Unity's MovePosition and
    /// MoveRotation move the body during the next physics step.
    /// </summary>
    public void MovePosition(Vector3 p) => transform.position = p;
    public void MoveRotation(Quaternion r) => transform.rotation = r;
    public bool IsSleeping() => sleeping;
    public void Sleep() { sleeping = true; linear = angular = Vector3.zero; }
    public void WakeUp() => sleeping = false;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (isKinematic) return;
        linear += Change(force, mode);
        sleeping = false;
    }
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
    {
        if (isKinematic) return;
        // Torque changes angular velocity as if the inertia tensor were 1 on every axis, with
        // Force and Impulse dividing by mass only. Unity divides by the body's inertia tensor.
        angular = Vector3.ClampMagnitude(angular + Change(torque, mode), maxAngularVelocity);
        sleeping = false;
    }
    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
    {
        AddForce(force, mode);
        AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
    }
    /// <summary>
    /// The change goes into velocity at once, so reading velocity right after AddForce already
    /// shows it, whereas Unity applies added forces in the next simulation step. For example, Force
    /// (10,0,0) on mass 2 with fixedDeltaTime 0.02 adds (0.4,0,0)... no: 10 × 0.02 / 2 gives
    /// (0.1,0,0).
    /// </summary>
    Vector3 Change(Vector3 v, ForceMode mode) => mode switch
    {
        ForceMode.Force => v * (Time.fixedDeltaTime / mass),
        ForceMode.Acceleration => v * Time.fixedDeltaTime,
        ForceMode.Impulse => v / mass,
        _ => v,
    };

    /// <summary>
    /// No drag or angular drag is applied, so a body keeps its angular velocity from step to step,
    /// unlike Unity, whose angular drag defaults to 0.05.
    /// </summary>
    internal void Integrate(float dt)
    {
        if (isKinematic || sleeping) return;
        if (useGravity) linear += Physics.gravity * dt;
        transform.position += linear * dt;
        if (angular != Vector3.zero)
            transform.rotation = Quaternion.AngleAxis(angular.magnitude * dt * Mathf.Rad2Deg, angular) * transform.rotation;
        if (0.5f * (linear.sqrMagnitude + angular.sqrMagnitude) < sleepThreshold) Sleep();
    }
}

// Part of the stand-in for the Unity engine: the player loop and object registry that Unity hides, named plainly
// as EngineHost (frames, lifecycle messages, coroutines, deferred destruction, device input), and the
// coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Frame advances Time, runs Start for each ready behaviour, and runs as many FixedUpdate and
/// physics steps as the accumulated time covers. It then runs Update, the TweenStep hook and
/// LateUpdate. Coroutines resume after the fixed, update and late passes, and finally objects whose
/// destroy delay has passed are destroyed and the input frame is closed. Send finds lifecycle
/// messages by reflection and caches them per type and name. Reset destroys root GameObjects and
/// ScriptableObjects, then clears the registry and the static state of Time, Input, Physics and the
/// other engine classes.
/// </summary>
public static class EngineHost
{
    internal static readonly List<Object> objects = new();
    internal static event Action TweenStep;
    internal static event Action ResetHooks;
    internal static bool pointerOverGameObject;
    static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
    static readonly List<Coroutine> routines = new();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new();
    static double fixedAccumulator;
    static int tick;
    enum Pass { Frame, Fixed, End }

    // ---- the host's side ----
    public static void Frame(float deltaTime = 0.02f)
    {
        Time.Advance(deltaTime);
        foreach (var b in Behaviours()) Ready(b, true);
        fixedAccumulator += Time.deltaTime;
        while (Time.fixedDeltaTime > 0 && fixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
        {
            fixedAccumulator -= Time.fixedDeltaTime;
            Time.inFixedStep = true;
            try
            {
                Run("FixedUpdate", true);
                Physics.Step(Time.fixedDeltaTime);
                Resume(Pass.Fixed);
            }
            finally { Time.inFixedStep = false; }
        }
        Run("Update", true);
        Resume(Pass.Frame);
        try { TweenStep?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        Run("LateUpdate", false);
        Resume(Pass.End);
        foreach (var d in doomed.ToArray())
            if (d.at <= Time.now + 1e-6) { doomed.Remove(d); if (d.obj) DestroyNow(d.obj); }
        Input.EndFrame();
    }

    public static void Reset()
    {
        try { ResetHooks?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        foreach (var o in objects.ToArray())
            if (!o.destroyed && (o is GameObject g && g.transform.parent is null || o is ScriptableObject)) DestroyNow(o);
        foreach (var o in objects.ToArray()) if (!o.destroyed && o is GameObject) DestroyNow(o);
        objects.Clear(); doomed.Clear(); routines.Clear();
        fixedAccumulator = 0; pointerOverGameObject = false;
        Time.Reset(); Input.Reset(); Physics.Reset(); RenderSettings.Reset(); Application.Reset();
        Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
        EventSystems.EventSystem.current = null;
    }

    public static void Press(string button) { if (Input.held.Add(button)) Input.down.Add(button); }
    public static void Release(string button) { if (Input.held.Remove(button)) Input.up.Add(button); }
    public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
    public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
    public static void SetJoystickNames(params string[] names) => Input.joysticks = names ?? new string[0];
    public static void SetPointerOverGameObject(bool over) => pointerOverGameObject = over;
    public static void SetFocus(bool focus) => Application.SetFocus(focus);

    // ---- objects and messages ----
    internal static void Register(Object o) => objects.Add(o);
    static MonoBehaviour[] Behaviours() => objects.OfType<MonoBehaviour>().ToArray();

    // Unity finds message methods by name, private and inherited ones included; the first found from the
    // instance's type upwards is called (a virtual one through the instance, so its override runs once).
    internal static object Send(Object target, string message, object arg = null)
    {
        var key = (target.GetType(), message);
        if (!messages.TryGetValue(key, out var m))
        {
            // Only these three names can bind a method with one parameter. For any other message
            // only parameterless methods are found, so a handler such as OnApplicationFocus(bool)
            // or OnCollisionEnter(Collision) is not called here, unlike Unity, which passes the
            // argument.
            int maxParams = message is "OnControllerColliderHit" or "OnTriggerEnter" or "OnTriggerExit" ? 1 : 0;
            for (var t = key.Item1; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= maxParams && !x.IsGenericMethodDefinition);
            messages[key] = m;
        }
        if (m == null) return null;
        try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); return null; }
    }

    static void Run(string message, bool mayStart)
    {
        foreach (var b in Behaviours()) if (Ready(b, mayStart)) Send(b, message);
    }

    // Start runs once, before the behaviour's first FixedUpdate or Update.
    static bool Ready(MonoBehaviour b, bool mayStart)
    {
        if (b.destroyed || !b.isActiveAndEnabled) return false;
        if (!b.started)
        {
            if (!mayStart) return false;
            b.started = true;
            if (Send(b, "Start") is IEnumerator routine && b.isActiveAndEnabled) b.StartCoroutine(routine);
        }
        return !b.destroyed && b.isActiveAndEnabled;
    }

    internal static void Wake(MonoBehaviour b)
    {
        if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
        if (!b.destroyed && b.isActiveAndEnabled) Enable(b, true);
    }

    internal static void Enable(MonoBehaviour b, bool on)
    {
        if (b.live == on) return;
        b.live = on;
        Send(b, on ? "OnEnable" : "OnDisable");
    }

    internal static void Activate(GameObject go, bool on)
    {
        foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
        {
            if (b.destroyed) continue;
            if (on) Wake(b);
            else { Enable(b, false); StopCoroutines(r => r.owner == b); }
        }
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.activeSelf) Activate(child.gameObject, on);
    }

    internal static void ScheduleDestroy(Object o, float t) => doomed.Add((o, Time.now + t));

    internal static void DestroyNow(Object o)
    {
        if (o.destroyed) return;
        if (o is Transform t && !t.gameObject.destroyed)
        {
            Debug.LogError("Destroying the transform component is not allowed.");
            return;
        }
        if (o is GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
            go.destroyed = true;
            go.transform.Detach();
            Kill(go.transform);
        }
        if (o is MonoBehaviour b)
        {
            StopCoroutines(r => r.owner == b);
            if (b.awoken) { Enable(b, false); Send(b, "OnDestroy"); }
        }
        if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
        if (o is Component comp) comp.gameObject.components.Remove(comp);
        Kill(o);
    }

    static void Kill(Object o) { o.destroyed = true; objects.Remove(o); }

    // ---- coroutines ----
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        // A null routine is logged as an error and returns a null Coroutine here, whereas Unity's
        // MonoBehaviour.StartCoroutine throws a NullReferenceException.
        if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
        if (!owner || !owner.gameObject.activeInHierarchy)
        {
            Debug.LogError($"Coroutine couldn't be started because the the game object '{owner?.name}' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, root = routine };
        c.stack.Push(routine);
        routines.Add(c);
        Step(c);
        return c;
    }

    internal static void StopCoroutines(Func<Coroutine, bool> which)
    {
        foreach (var c in routines.Where(which).ToArray()) Finish(c);
    }

    static void Finish(Coroutine c) { c.done = true; routines.Remove(c); }

    // Runs the coroutine up to its next yield; a yielded IEnumerator (a CustomYieldInstruction too) runs nested.
    static void Step(Coroutine c)
    {
        while (!c.done)
        {
            var top = c.stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { Debug.LogException(e, c.owner); Finish(c); return; }
            if (c.done) return;
            if (!more)
            {
                c.stack.Pop();
                if (c.stack.Count == 0) Finish(c);
                continue;
            }
            var y = top.Current;
            if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
            if (y is Coroutine other && other.done) continue;
            c.wait = y; c.frame = Time.frameCount; c.tick = tick;
            if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
            return;
        }
    }

    static void Resume(Pass pass)
    {
        tick++;
        foreach (var c in routines.ToArray())
            if (!c.done && Due(c, pass)) Step(c);
    }

    static bool Due(Coroutine c, Pass pass)
    {
        switch (c.wait)
        {
            case WaitForEndOfFrame _: return pass == Pass.End && c.tick < tick;
            case WaitForFixedUpdate _: return pass == Pass.Fixed && c.tick < tick;
            case WaitForSeconds _: return pass == Pass.Frame && c.frame < Time.frameCount && Time.now + 1e-6 >= c.until;
            case Coroutine other: return pass == Pass.Frame && other.done;
            default: return pass == Pass.Frame && c.frame < Time.frameCount;
        }
    }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new();
    internal object wait;
    internal int frame, tick;
    internal double until;
    internal bool done;
    internal Coroutine() { }
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
}

public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
}

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    double end = -1;
    public float waitTime { get; set; }
    public WaitForSecondsRealtime(float time) { waitTime = time; }
    public override bool keepWaiting
    {
        get
        {
            if (end < 0) end = Time.real + waitTime;
            if (Time.real + 1e-6 < end) return true;
            Reset();
            return false;
        }
    }
    public override void Reset() => end = -1;
}

// Part of the stand-in for the Unity engine: Time, Input, Cursor, Screen, Application and Debug. Time advances
// only through EngineHost.Frame (deterministic); input is the device state the host sets through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;

public static class Time
{
    internal static double now, unscaledNow, real;
    internal static bool inFixedStep;
    static float delta, unscaledDelta;
    public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
    public static float unscaledDeltaTime => inFixedStep ? fixedUnscaledDeltaTime : unscaledDelta;
    public static float time => (float)now;
    public static float unscaledTime => (float)unscaledNow;
    public static float realtimeSinceStartup => (float)real;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    // Unity: the real time between fixed steps, so not scaled by timeScale.
    public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; private set; }

    internal static void Advance(float d)
    {
        frameCount++;
        unscaledDelta = d; delta = d * timeScale;
        now += delta; unscaledNow += d; real += d;
    }
    internal static void Reset()
    {
        now = unscaledNow = real = 0; delta = unscaledDelta = 0; frameCount = 0;
        fixedDeltaTime = 0.02f; timeScale = 1; inFixedStep = false;
    }
}

public static class Input
{
    internal static readonly HashSet<string> held = new(), down = new(), up = new();
    internal static readonly Dictionary<string, float> axes = new();
    internal static string[] joysticks = new string[0];
    // The frame whose readings ResetInputAxes blanked; the host's state stays for the next frame.
    static int resetFrame = -1;
    static bool Live => resetFrame != Time.frameCount;
    public static Vector3 mousePosition { get; internal set; }
    public static bool GetButton(string buttonName) => Live && held.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => Live && down.Contains(buttonName);
    public static bool GetButtonUp(string buttonName) => Live && up.Contains(buttonName);
    public static float GetAxis(string axisName) => Live && axes.TryGetValue(axisName, out float v) ? v : 0;
    /// <summary>
    /// Returns exactly what GetAxis returns; in Unity only GetAxis is smoothed, while here neither
    /// is and both give the value the host set.
    /// </summary>
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    public static string[] GetJoystickNames() => (string[])joysticks.Clone();
    public static void ResetInputAxes() => resetFrame = Time.frameCount;
    internal static void EndFrame() { down.Clear(); up.Clear(); }
    internal static void Reset()
    {
        held.Clear(); down.Clear(); up.Clear(); axes.Clear(); resetFrame = -1;
        mousePosition = Vector3.zero; joysticks = new string[0];
    }
}

public enum CursorLockMode { None, Locked, Confined }

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
    public static bool visible { get; set; } = true;
}

public static class Screen
{
    /// <summary>
    /// A fixed 1920x1080 screen, unlike Unity, which reports the real window or display size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
}

public static class Application
{
    public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
    public static string persistentDataPath
    {
        get { var p = Path.Combine(AppContext.BaseDirectory, "Persistent"); Directory.CreateDirectory(p); return p; }
    }
    /// <summary>
    /// Always true here; Unity reports false in the editor outside play mode.
    /// </summary>
    public static bool isPlaying => true;
    public static int targetFrameRate { get; set; } = -1;
    public static event Action<bool> focusChanged;
    internal static void SetFocus(bool focus) => focusChanged?.Invoke(focus);
    internal static void Reset() => focusChanged = null;
}

// Each message is one line on standard output; an exception's stack trace goes to standard error.
public static class Debug
{
    static void Write(string prefix, object message) => Console.WriteLine(prefix + (message?.ToString() ?? "Null"));
    public static void Log(object message) => Write("", message);
    public static void Log(object message, Object context) => Write("", message);
    public static void LogWarning(object message) => Write("Warning: ", message);
    public static void LogWarning(object message, Object context) => Write("Warning: ", message);
    public static void LogError(object message) => Write("Error: ", message);
    public static void LogError(object message, Object context) => Write("Error: ", message);
    public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
    public static void LogException(Exception exception) => LogException(exception, null);
    public static void LogException(Exception exception, Object context)
    {
        Write("Error: ", $"{exception.GetType().Name}: {exception.Message}");
        Console.Error.WriteLine(exception);
    }
    public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
}

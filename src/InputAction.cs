/*
 * One input action, read from the engine's button or axis of the action's name; a gameplay read
 * gives nothing while a GUI window is open.
 */
using System.Collections.Generic;
using CS.GUI;

public class InputAction
{
    public string Name { get; }

    /// <summary>
    /// Hint texts requested for this action; the hint bar shows them.
    /// </summary>
    public HashSet<string> UIHints { get; } = new HashSet<string>();

    public InputAction(string name)
    {
        Name = name;
    }

    /// <summary>
    /// actionOverrideId names the tutorial hint that stands for this action where it is read.
    /// </summary>
    public bool GetButton(bool isGameplay = false, string actionOverrideId = null)
    {
        return !Blocked(isGameplay) && UnityEngine.Input.GetButton(Name);
    }

    public bool GetButtonDown(bool isGameplay = false, string actionOverrideId = null)
    {
        return !Blocked(isGameplay) && UnityEngine.Input.GetButtonDown(Name);
    }

    public float GetAxisRaw()
    {
        return UnityEngine.Input.GetAxisRaw(Name);
    }

    public void ShowUIHint(string locId)
    {
        UIHints.Add(locId);
    }

    private static bool Blocked(bool isGameplay) => isGameplay && GUIGenericWindow.AnyWindowActive;
}

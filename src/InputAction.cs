/*
 * One input action, read from the engine's button or axis of the action's name; a gameplay read
 * gives nothing while a GUI window is open. A hint asked for shows for the frame it was asked in.
 */
using System.Collections.Generic;
using System.Linq;
using CS.GUI;

public class InputAction
{
    public string Name { get; }

    /// <summary>
    /// Hint texts requested for this action in the current frame; the hint bar shows them.
    /// </summary>
    public IEnumerable<string> UIHints => hints.Where(x => x.Value == UnityEngine.Time.frameCount).Select(x => x.Key);

    private readonly Dictionary<string, int> hints = new Dictionary<string, int>();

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
        hints[locId] = UnityEngine.Time.frameCount;
    }

    private static bool Blocked(bool isGameplay) => isGameplay && GUIGenericWindow.AnyWindowActive;
}

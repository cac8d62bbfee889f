/*
 * The game's input actions (Game.Input), each reading the engine's input of its own name.
 */
using System.Linq;

/// <summary>
/// Holds one InputAction per control, and each one is built from nameof its own property. The
/// engine input that an action polls is therefore the property's name. Renaming a property changes
/// which button or axis it reads, so the engine's input settings need an entry with exactly that
/// name. JoystickControl asks the engine for the joystick names on every read and counts only the
/// non-empty ones.
/// </summary>
public class GameInput
{
    public InputAction AdvancedControls { get; } = new InputAction(nameof(AdvancedControls));
    public InputAction LeftClick { get; } = new InputAction(nameof(LeftClick));
    public InputAction RightClick { get; } = new InputAction(nameof(RightClick));
    public InputAction Throw { get; } = new InputAction(nameof(Throw));
    public InputAction PickRangeUp { get; } = new InputAction(nameof(PickRangeUp));
    public InputAction PickRangeDown { get; } = new InputAction(nameof(PickRangeDown));
    public InputAction ChangePickMode { get; } = new InputAction(nameof(ChangePickMode));
    public InputAction Quicksave { get; } = new InputAction(nameof(Quicksave));
    public InputAction Menu { get; } = new InputAction(nameof(Menu));
    public InputAction WalkRun { get; } = new InputAction(nameof(WalkRun));
    public InputAction Crouch { get; } = new InputAction(nameof(Crouch));
    public InputAction MoveHorizontal { get; } = new InputAction(nameof(MoveHorizontal));
    public InputAction MoveVertical { get; } = new InputAction(nameof(MoveVertical));
    public InputAction SortPrevious { get; } = new InputAction(nameof(SortPrevious));

    /// <summary>
    /// True while a gamepad is connected.
    /// </summary>
    public bool JoystickControl => UnityEngine.Input.GetJoystickNames().Any(x => !string.IsNullOrEmpty(x));
}

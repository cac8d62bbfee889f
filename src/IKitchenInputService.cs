/*
 * The kitchen input service as the player and the actions see it.
 */
public interface IKitchenInputService : IKitchenService, Initialization.IInitializable
{
    float hoverRange { get; }

    float maxHoverRange { get; }

    float hoverRangeStep { get; }

    Clickable CurrentHovered { get; }

    bool IsJoystickEnabled { get; }

    bool TimeSkipping { get; }

    bool PlayerMovementEnabled { get; }

    float ThrowForce { get; }

    void RefreshHover(float newHoverRange = -1f);
}

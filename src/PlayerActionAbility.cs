/*
 * The player's abilities that the cooking school unlocks one by one.
 */
public enum PlayerActionAbility
{
    Throw,
    Clicking,
    RotateCamera,
    Walk,
    Crouch
}

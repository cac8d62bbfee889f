/*
 * A stand the player can be locked into; the player itself is the locked stand while walking.
 * locking is true while a lock or unlock is in progress and blocks input.
 */
public class Stand : Clickable
{
    public static Stand LockedStand { get; set; }

    public bool locking;
}

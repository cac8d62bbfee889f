/*
 * Events of the kitchen clock.
 */
public enum TimeEventType
{
    NextMinute
}

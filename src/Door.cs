/*
 * A door switch: mode 1 is open, mode 0 shut.
 */
public class Door : Switch
{
    public bool IsDoorOpened => Mode == 1;
}

/*
 * Switches the custom outlines to the mode of the held item.
 */
public class CustomOutlineManager : LanleTix.Singleton<CustomOutlineManager>
{
    public IMovable HeldMovable { get; private set; }

    public void SetCurrentMode(IMovable held)
    {
        HeldMovable = held;
    }
}

/*
 * A clickable that only draws a custom outline; it is never the main hover target.
 */
public class CustomOutline : Clickable
{
}

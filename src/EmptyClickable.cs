/*
 * Makes an object on the Default layer clickable.
 */
public class EmptyClickable : Clickable
{
}

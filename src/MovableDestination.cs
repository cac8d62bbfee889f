/*
 * The kinds of places a movable may be put into.
 */
public enum MovableDestination
{
    Products,
    SushiProduct
}

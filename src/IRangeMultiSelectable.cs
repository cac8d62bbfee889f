/*
 * A clickable whose picking range can be changed by scrolling while a container or skewer is held.
 */
public interface IRangeMultiSelectable
{
    bool CanRangeMultiSelectStateWise(IMovable heldMovable = null);

    bool CanRangeMultiSelectTypeWise();
}

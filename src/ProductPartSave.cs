/*
 * Saves a product part with its stats, and gives the stats back to the part after load.
 */
public class ProductPartSave : MovableSave
{
    public ProductPartStats stats;

    public override MovableSave Set(IMovable movable)
    {
        base.Set(movable);
        stats = ((ProductPart)movable).stats;
        return this;
    }

    public override IMovable AfterLoadMovable()
    {
        IMovable movable = base.AfterLoadMovable();
        if (movable is ProductPart part)
            part.stats = stats;
        return movable;
    }
}

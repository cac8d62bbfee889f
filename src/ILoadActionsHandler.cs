/*
 * A save pack that needs to act once every pack of the save has run its AfterLoad.
 */
public interface ILoadActionsHandler
{
    void HandleAfterLoadAll();
}

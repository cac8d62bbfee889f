/*
 * The kitchen service that knows the work stands of the scene by id.
 */
using WIUtils;

public interface IStandsService : IKitchenService, Initialization.IInitializable
{
    void RegisterStand(WorkStand stand);

    void UnregisterStand(WorkStand stand);

    WorkStand GetWorkStand(int id);
}

/*
 * The kitchen service for broken objects.
 */
public interface IFracturedObjectsService : IKitchenService, Initialization.IInitializable
{
}

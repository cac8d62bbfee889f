/*
 * The kitchen service for tools.
 */
public interface IToolsService : IKitchenService, Initialization.IInitializable
{
}

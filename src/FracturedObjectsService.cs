/*
 * The kitchen service for broken objects; it has no work of its own beyond the service hooks.
 */
public class FracturedObjectsService : KitchenService, IFracturedObjectsService
{
}

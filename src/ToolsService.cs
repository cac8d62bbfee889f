/*
 * The kitchen service for tools; it has no work of its own beyond the service hooks.
 */
public class ToolsService : KitchenService, IToolsService
{
}

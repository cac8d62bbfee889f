/*
 * A movable kitchen tool.
 */
namespace MelteNix.Kitchen.Interactive
{
    public class Tool : Movable
    {
    }
}

/*
 * A movable kitchen product.
 */
namespace MelteNix.Kitchen.Interactive
{
    public class Product : Movable
    {
    }
}

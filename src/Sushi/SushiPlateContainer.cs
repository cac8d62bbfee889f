/*
 * The plate sushi is served on.
 */
namespace Sushi
{
    public class SushiPlateContainer : Container
    {
    }
}

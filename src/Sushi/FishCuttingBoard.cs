/*
 * The board on which fish is cut with the knife.
 */
namespace Sushi
{
    public class FishCuttingBoard : Container
    {
    }
}

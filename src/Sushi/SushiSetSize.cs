/*
 * The size of a dish set.
 */
namespace Sushi
{
    public enum SushiSetSize
    {
        Small,
        Medium,
        Large
    }
}

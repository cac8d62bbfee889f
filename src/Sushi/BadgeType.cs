/*
 * What a "new" badge marks.
 */
namespace Sushi
{
    public enum BadgeType
    {
        Product,
        SushiRecipe,
        SetRecipe
    }
}

/*
 * The score of a served dish.
 */
namespace Recipes
{
    public class RecipeScoreData
    {
        public int stars;
    }
}

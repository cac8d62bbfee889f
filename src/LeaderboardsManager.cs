/*
 * Names the platform's recipe leaderboards: a recipe's board id is the prefix followed by the
 * recipe id.
 */
public static class LeaderboardsManager
{
    public const string recipeLeaderboardPrefix = "recipe_";

    /// <summary>
    /// The recipe id of a recipe board's key, or -1 for any other key.
    /// </summary>
    public static int ParseRecipeLeaderboardKey(string key)
    {
        if (key != null && key.StartsWith(recipeLeaderboardPrefix) && int.TryParse(key.Substring(recipeLeaderboardPrefix.Length), out int id))
            return id;
        return -1;
    }
}

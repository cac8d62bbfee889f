/*
 * Holds one recipe's best global score, best local score and the player's own score.
 */
using UnityEngine;

public class RecipeLeaderboardData
{
    public int recipeID;
    public int topGlobalScore;
    public int topLocalScore;
    public int userScore;
}

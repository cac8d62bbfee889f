/*
 * Requests a global and a local-user all-time leaderboard for each recipe id and merges the
 * answers into one RecipeLeaderboardData per recipe. FetchRecipesLeaderBoardData discards earlier
 * requests by default, subscribes HandleRecipeLeaderboardData to the platform's
 * LeaderboardRequested event, and counts every request the platform accepts. Each delivery creates
 * or updates the recipe's entry, passes it to the optional callback and is counted as delivered;
 * once the delivered count equals the made count, the handler unsubscribes.
 * GetRecipeLeaderboardData returns null for a recipe until one of its boards has arrived.
 */
using BC.GamingPlatforms;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecipeLeaderboardDataFetcher
{
    #region Privates
    private List<RecipeLeaderboardData> recipesData
        = new List<RecipeLeaderboardData>();

    /// <summary>
    /// Gets one entry per accepted request, so each recipe id normally appears twice;
    /// DiscardCurrentRequests turns these back into leaderboard ids to unload.
    /// </summary>
    private List<int> currentRequests 
        = new List<int>();

    private System.Action<RecipeLeaderboardData> performOnSingleDataFetch;

    private int numberOfRequestsMade = 0;

    private int numberOfRequestsDelivered = 0;
    #endregion

    /// <summary>
    /// True while accepted requests outnumber delivered ones; the empty setter has no effect.
    /// </summary>
    public bool AwaitingData { get { return numberOfRequestsMade != numberOfRequestsDelivered; } private set { } }

    private void ReInit()
    {
        numberOfRequestsMade = 0;
        numberOfRequestsDelivered = 0;
        currentRequests.Clear();
        recipesData.Clear();
        performOnSingleDataFetch = null;
    }

    /// <summary>
    /// Unloads every tracked leaderboard and resets the counters, stored data and callback, so
    /// results from the previous fetch are lost.
    /// </summary>
    public void DiscardCurrentRequests()
    {
        string[] requestIDs = new string[currentRequests.Count];

        for (int i = 0; i < currentRequests.Count; ++i)
        {
            requestIDs[i] = LeaderboardsManager.recipeLeaderboardPrefix + currentRequests[i];
        }

        GamingPlatformManager.Leaderboards.UnloadRequestedLeaderboards(requestIDs);
        ReInit();
    }

    /// <summary>
    /// With forcePreviousStop false, new requests add to the running counts and stored data, and
    /// the new onComplete replaces the previous one for every pending answer.
    /// </summary>
    public void FetchRecipesLeaderBoardData(List<int> recipeIds, System.Action<RecipeLeaderboardData> onComplete = null, bool forcePreviousStop = true)
    {
        if (forcePreviousStop)
        {
            DiscardCurrentRequests();
        }

        performOnSingleDataFetch = onComplete;

        GamingPlatformManager.Leaderboards.LeaderboardRequested -= HandleRecipeLeaderboardData;
        GamingPlatformManager.Leaderboards.LeaderboardRequested += HandleRecipeLeaderboardData;

        foreach (int recipeID in recipeIds)
        {
            GPLeaderboardRequest[] lbRequests = new GPLeaderboardRequest[]
            {
                new GPLeaderboardRequest()
                {
                    LeaderboardId = LeaderboardsManager.recipeLeaderboardPrefix + recipeID.ToString(),
                    LeaderboardRequestCollectionType = GPLeaderboardCollectionType.Global,
                    LeaderboardRequestTimeSpan = GPLeaderboardTimeSpan.AllTime
                },
                new GPLeaderboardRequest()
                {
                    LeaderboardId = LeaderboardsManager.recipeLeaderboardPrefix + recipeID.ToString(),
                    LeaderboardRequestCollectionType = GPLeaderboardCollectionType.LocalUser,
                    LeaderboardRequestTimeSpan = GPLeaderboardTimeSpan.AllTime
                }
            };

            for (int j = 0; j < lbRequests.Length; ++j)
            {
                // Only accepted requests are counted, so a refused one is never awaited and cannot
                // keep AwaitingData true.
                if (GamingPlatformManager.Leaderboards.RequestLeaderboard(lbRequests[j]))
                {
                    currentRequests.Add(recipeID);
                    numberOfRequestsMade ++;
                }
            }
        }

        CheckIfAllDataFetched();
    }

    public RecipeLeaderboardData GetRecipeLeaderboardData(int recipeID)
    {
        if (recipesData.Any(data => { return data.recipeID == recipeID; }))
        {
            return recipesData.FirstOrDefault(data => { return data.recipeID == recipeID; });
        }

        return null;
    }

    #region Callbacks

    private void CheckIfAllDataFetched()
    {
        if (AwaitingData == false)
        {
            Debug.Log("RecipeLeaderboardDataFetched");
            GamingPlatformManager.Leaderboards.LeaderboardRequested -= HandleRecipeLeaderboardData;
        }
    }

    /// <summary>
    /// Every event counts as a delivery, even when the board is null or its id does not parse as a
    /// recipe board.
    /// </summary>
    private void HandleRecipeLeaderboardData(GPLeaderboard leaderboard)
    {
        if (leaderboard != null)
        {
            int parsedRecipeID = LeaderboardsManager.ParseRecipeLeaderboardKey(leaderboard.Id);

            if (parsedRecipeID != -1)
            {
                // The global and local answers for one recipe share one entry, which is created
                // with zero scores by whichever answer arrives first.
                if (recipesData.Any(d => { return d.recipeID == parsedRecipeID; }) == false)
                {
                    recipesData.Add(new RecipeLeaderboardData()
                    {
                        recipeID = parsedRecipeID,
                        topGlobalScore = 0,
                        topLocalScore = 0,
                        userScore = 0
                    }
                    );
                }

                RecipeLeaderboardData data = recipesData.First(d => { return d.recipeID == parsedRecipeID; });


                if (leaderboard.Scores.Count > 0)
                {
                    // The player's own score is taken from any board that lists them; if they are
                    // absent, the earlier value stays.
                    if (leaderboard.Scores.Any(score => { return score.PlayerId == GamingPlatformManager.UserInformation.GetUserId(); }))
                    {
                        data.userScore = (int)leaderboard.Scores.First(score => { return score.PlayerId == GamingPlatformManager.UserInformation.GetUserId(); }).Score;
                    }

                    int newTopLocal = data.userScore;
                    // The best score among entries marked Local becomes the candidate; when there
                    // is no such entry, the player's score is used instead.
                    if (leaderboard.Scores.Any(score => { return score.PlayerRelationToUser == GPUserRelation.Local; }))
                    {
                        newTopLocal = (int)leaderboard
                            .Scores.Where(score => { return score.PlayerRelationToUser == GPUserRelation.Local; })
                            .Max(score => { return score.Score; });
                    }

                    // Scores only grow, because each is the max of the stored value and the new
                    // one. Example: a global board with top 900 followed by a local board with top
                    // 400 leaves topGlobalScore at 900.
                    data.topLocalScore = Mathf.Max(data.topLocalScore, newTopLocal);

                    int newTopGlobal = (int)leaderboard.Scores.Max(score => { return score.Score; });
                    data.topGlobalScore = Mathf.Max(data.topGlobalScore, newTopGlobal);
                }

                // Fired once per delivered board, so a recipe usually reports twice, the second
                // time with both boards merged.
                performOnSingleDataFetch?.Invoke(data);
            }
        }

        numberOfRequestsDelivered++;

        CheckIfAllDataFetched();
    }

    #endregion
}

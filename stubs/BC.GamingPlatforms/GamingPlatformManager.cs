// Stand-in for the online gaming platform (BC.GamingPlatforms): the manager, the signed-in user and the
// leaderboard data types. The platform's data is a JSON file (DataFile) read with Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BC.GamingPlatforms
{
    public enum GPLeaderboardCollectionType { Global, LocalUser }
    public enum GPLeaderboardTimeSpan { AllTime, Weekly, Daily }
    public enum GPUserRelation { None, Local }

    public class GPLeaderboardRequest
    {
        public string LeaderboardId { get; set; }
        public GPLeaderboardCollectionType LeaderboardRequestCollectionType { get; set; }
        public GPLeaderboardTimeSpan LeaderboardRequestTimeSpan { get; set; }
    }

    public class GPLeaderboardScore
    {
        public string PlayerId { get; set; }
        public long Score { get; set; }
        public int Rank { get; set; }
        public GPUserRelation PlayerRelationToUser { get; set; }
    }

    public class GPLeaderboard
    {
        public string Id { get; set; }
        public GPLeaderboardCollectionType CollectionType { get; set; }
        public List<GPLeaderboardScore> Scores { get; set; } = new List<GPLeaderboardScore>();
    }

    public static class GamingPlatformManager
    {
        static string dataFile;

        static GamingPlatformManager()
        {
            EngineHost.TweenStep += Leaderboards.Deliver;
            EngineHost.ResetHooks += Leaderboards.DropAll;
        }

        /// <summary>The JSON file the platform keeps its data in, e.g.
        /// {"userId":"u1","leaderboards":{"recipe_1":[{"playerId":"u1","score":500}]}}.</summary>
        public static string DataFile
        {
            get => dataFile ?? Path.Combine(Application.dataPath, "platform.json");
            set => dataFile = value;
        }

        public static GPLeaderboards Leaderboards { get; } = new GPLeaderboards();
        public static GPUserInformation UserInformation { get; } = new GPUserInformation();

        internal sealed class Entry
        {
            [JsonProperty("playerId")] public string PlayerId;
            [JsonProperty("score")] public long Score;
        }

        internal sealed class Data
        {
            [JsonProperty("userId")] public string UserId;
            [JsonProperty("leaderboards")] public Dictionary<string, List<Entry>> Leaderboards;
        }

        // Reads the data file afresh; null when it does not exist.
        internal static Data Read() => File.Exists(DataFile) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(DataFile)) : null;
    }

    public class GPUserInformation
    {
        /// <summary>The signed-in user's id ("userId" in the data file), null without one.</summary>
        public string GetUserId() => GamingPlatformManager.Read()?.UserId;
    }
}

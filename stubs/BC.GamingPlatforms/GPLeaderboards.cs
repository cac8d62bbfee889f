// Stand-in for the online gaming platform (BC.GamingPlatforms): leaderboard requests, answered on the
// next frame from the data file. Time spans are not modelled: every span returns all scores.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BC.GamingPlatforms
{
    public class GPLeaderboards
    {
        const int Neighbours = 5;
        readonly List<(GPLeaderboard board, int frame)> pending = new List<(GPLeaderboard, int)>();

        public event Action<GPLeaderboard> LeaderboardRequested;

        /// <summary>False for a null request or a board missing from the data file; otherwise the board is
        /// built now and raised through LeaderboardRequested at the tween step of the next frame.</summary>
        public bool RequestLeaderboard(GPLeaderboardRequest request)
        {
            if (request == null || request.LeaderboardId == null) return false;
            var data = GamingPlatformManager.Read();
            if (data?.Leaderboards == null || !data.Leaderboards.TryGetValue(request.LeaderboardId, out var entries)) return false;

            var ranked = (entries ?? new List<GamingPlatformManager.Entry>()).Where(e => e != null)
                .OrderByDescending(e => e.Score)
                .Select((e, i) => new GPLeaderboardScore { PlayerId = e.PlayerId, Score = e.Score, Rank = i + 1 })
                .ToList();
            var board = new GPLeaderboard { Id = request.LeaderboardId, CollectionType = request.LeaderboardRequestCollectionType };
            if (request.LeaderboardRequestCollectionType == GPLeaderboardCollectionType.Global)
            {
                board.Scores = ranked;
            }
            else
            {
                int me = data.UserId == null ? -1 : ranked.FindIndex(s => s.PlayerId == data.UserId);
                if (me >= 0)
                {
                    int from = Math.Max(0, me - Neighbours), to = Math.Min(ranked.Count - 1, me + Neighbours);
                    board.Scores = ranked.GetRange(from, to - from + 1);
                    foreach (var s in board.Scores) s.PlayerRelationToUser = GPUserRelation.Local;
                }
            }
            pending.Add((board, UnityEngine.Time.frameCount));
            return true;
        }

        /// <summary>Drops the answers still pending for these boards.</summary>
        public void UnloadRequestedLeaderboards(string[] ids)
        {
            if (ids != null) pending.RemoveAll(p => ids.Contains(p.board.Id));
        }

        internal void DropAll() => pending.Clear();

        internal void Deliver()
        {
            int frame = UnityEngine.Time.frameCount;
            foreach (var p in pending.ToArray())
            {
                if (p.frame == frame || !pending.Remove(p)) continue;
                try { LeaderboardRequested?.Invoke(p.board); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }
}

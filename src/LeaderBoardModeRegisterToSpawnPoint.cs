/*
 * Delays spawn-point registration until the sibling LeaderboardsItem raises OnAfterSpawn, and
 * registers nothing if that component is absent.
 */
using UnityEngine;

public class LeaderBoardModeRegisterToSpawnPoint : RegisterToSpawnPoint
{
    public override void Start()
    {
        LeaderboardsItem leaderboardsItem = GetComponent<LeaderboardsItem>();
        if (leaderboardsItem != null)
        {
            leaderboardsItem.OnAfterSpawn += Register;
        }
    }
}

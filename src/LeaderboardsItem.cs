/*
 * An item of the leaderboard mode; its spawner calls AfterSpawn once it has placed it.
 */
using System;
using UnityEngine;

public class LeaderboardsItem : MonoBehaviour
{
    public event Action OnAfterSpawn;

    public void AfterSpawn()
    {
        OnAfterSpawn?.Invoke();
    }
}

/*
 * Base of the tests: each test starts in an empty engine world with the game started, as the
 * engine's first scene would, with the game's static state at its defaults and the engine's random
 * generator seeded, so random picks repeat from run to run.
 */
using CS.CookingSchool;
using CS.GUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class KitchenTest
{
    protected KitchenTest()
    {
        EngineHost.Reset();
        Random.InitState(1);
        Stand.LockedStand = null;
        CookSchoolManager.Active = false;
        CameraLocking.BlockClick = false;
        CameraLocking.LockedOrLocking = false;
        CheckoutStandTablet.Idle = true;
        GameManager.Paused = false;
        Game.Start();
    }

    /// <summary>
    /// Builds the kitchen scene and shows it, as the host does.
    /// </summary>
    protected static Player ShowKitchen()
    {
        Player player = KitchenScene.Build();
        Game.HandleKitchenSceneLoaded();
        Game.HandleKitchenSceneShown();
        return player;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            EngineHost.Frame();
    }
}

/*
 * The kitchen game's own services (Game.CurrentGameService): its clock, which runs from
 * initialization to deinitialization.
 */
using System;
using UnityEngine;

public class KitchenGameService : Initialization.IInitializable
{
    private Coroutine clock;

    public TimeService Time { get; private set; }

    public bool Initialized { get; private set; }

    public void Initialize(Action initialized)
    {
        Time = new TimeService();
        clock = Game.Coroutines.StartCoroutine(Time.Run());
        Initialized = true;
        initialized?.Invoke();
    }

    public void Deinitialize()
    {
        Game.Coroutines.StopAndClearCoroutine(ref clock);
        Initialized = false;
    }
}

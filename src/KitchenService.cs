/*
 * Common start and scene hooks of a kitchen service: it is ready at once, and the scene hooks do
 * nothing unless a service overrides them.
 */
using System;

public abstract class KitchenService : IKitchenService, Initialization.IInitializable
{
    public bool Initialized { get; private set; }

    public virtual void Initialize(Action initialized)
    {
        Initialized = true;
        initialized?.Invoke();
    }

    public virtual void Deinitialize()
    {
        Initialized = false;
    }

    public virtual void HandleLeavingKitchenGame()
    {
    }

    public virtual void HandleKitchenSceneLoaded()
    {
    }

    public virtual void HandleKitchenSceneShown()
    {
    }
}

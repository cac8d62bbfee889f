/*
 * The kitchen service that keeps a registry of live scene objects for lookups.
 */
using System;

public interface IObjectContainerService : IKitchenService, Initialization.IInitializable
{
    void RegisterObject(object o);

    void UnRegisterObject(object o);

    T GetObject<T>(Func<T, bool> predicate) where T : class;
}

/*
 * A registry of live scene objects; GetObject finds the first registered object of a type that
 * matches a predicate, and null when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectContainerService : KitchenService, IObjectContainerService
{
    private readonly List<object> objects = new List<object>();

    public void RegisterObject(object o)
    {
        if (!objects.Contains(o))
            objects.Add(o);
    }

    public void UnRegisterObject(object o)
    {
        objects.Remove(o);
    }

    public T GetObject<T>(Func<T, bool> predicate) where T : class
    {
        return objects.OfType<T>().FirstOrDefault(predicate);
    }
}

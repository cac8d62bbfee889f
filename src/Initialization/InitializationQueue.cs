/*
 * Starts a list of services in the order they were added and reports once every one of them has
 * called back; a service that calls back twice is counted once.
 */
using System;
using System.Collections.Generic;

namespace Initialization
{
    public class InitializationQueue
    {
        private readonly List<IInitializable> items = new List<IInitializable>();

        public void Add(IInitializable item)
        {
            items.Add(item);
        }

        public void InitializeAll(Action onAllDone)
        {
            var waiting = new HashSet<IInitializable>(items);
            if (waiting.Count == 0)
            {
                onAllDone?.Invoke();
                return;
            }

            foreach (IInitializable item in items)
            {
                item.Initialize(() =>
                {
                    if (waiting.Remove(item) && waiting.Count == 0)
                        onAllDone?.Invoke();
                });
            }
        }
    }
}

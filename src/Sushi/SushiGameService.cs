/*
 * The running sushi game's services (Game.CurrentSushiGameService). Initialize creates them and
 * starts those that need starting through an InitializationQueue, reporting once all are ready.
 */
using System;
using Initialization;
using Parcel;

namespace Sushi
{
    public class SushiGameService : IInitializable
    {
        public SushiRecipesManager Recipes { get; private set; }
        public SushiNotificationsService Notifications { get; private set; }
        public SushiOrderManager Orders { get; private set; }
        public SushiPlayerStats PlayerStats { get; private set; }
        public ParcelsManager Parcels { get; private set; }
        public SushiTimeService SushiTime { get; private set; }
        public SushiDayFlow DayFlow { get; private set; }
        public LimitedProductManager LimitedProductManager { get; private set; }

        public bool Initialized { get; private set; }

        /// <summary>
        /// Only SushiTime, Orders and PlayerStats go through the queue; the other services are
        /// ready once constructed. The recipes constructor unlocks the start recipes through
        /// UnlockRecipes, which adds no badge, so it can run before Notifications exists.
        /// </summary>
        public void Initialize(Action initialized)
        {
            Recipes = new SushiRecipesManager();
            Notifications = new SushiNotificationsService();
            Orders = new SushiOrderManager();
            PlayerStats = new SushiPlayerStats();
            Parcels = new ParcelsManager();
            SushiTime = new SushiTimeService();
            DayFlow = new SushiDayFlow();
            LimitedProductManager = new LimitedProductManager();

            var queue = new InitializationQueue();
            // DayFlow is assigned before the queue runs, which matters because the clock starts
            // the first day a frame later through DayFlow.StartDay, and that prepares the orders.
            queue.Add(SushiTime);
            queue.Add(Orders);
            queue.Add(PlayerStats);
            queue.InitializeAll(() =>
            {
                // Set only in the queue's callback, after every queued service has reported ready.
                Initialized = true;
                initialized?.Invoke();
            });
        }

        public void Deinitialize()
        {
            // Only the three queued services are deinitialized, in the reverse of their queue
            // order.
            PlayerStats.Deinitialize();
            Orders.Deinitialize();
            SushiTime.Deinitialize();
            Initialized = false;
        }
    }
}

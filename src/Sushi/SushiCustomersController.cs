/*
 * Base classes for controllers that own a group of spawned customers. The non-generic base
 * subscribes to the current game service's day-end and day-phase events and keeps the
 * configuration and the customer provider. The generic subclass tracks each spawned customer with
 * per-customer data of type T. Init must come before use and Deinit unsubscribes; at day end every
 * tracked customer is deinitialised and handed back to the provider. Subclasses supply Save and
 * Load and may override the event hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sushi.Configuration;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public abstract class SushiCustomersController<T> : SushiCustomersController
    {
        /// <summary>
        /// Keys are the customers currently alive under this controller; DisposeCustomer is the one
        /// place an entry is removed one at a time.
        /// </summary>
        protected readonly Dictionary<SushiCustomer, T> spawnedCustomersData = 
            new Dictionary<SushiCustomer, T>();
        
        protected override void OnDayEnded()
        {
            base.OnDayEnded();
            CleanupExistingCustomers();
        }
        
        protected void CleanupExistingCustomers()
        {
            // The keys are copied first because DisposeCustomer removes entries from the
            // dictionary while the loop runs.
            foreach (var customer in spawnedCustomersData.Keys.ToList())
            {
                DisposeCustomer(customer);
            }
            
            spawnedCustomersData.Clear();
        }

        /// <summary>
        /// The entry is dropped before the customer is deinitialised and returned to the provider.
        /// </summary>
        protected void DisposeCustomer(SushiCustomer customer)
        {
            spawnedCustomersData.Remove(customer);
            customer.Deinit();
            customersProvider.DisposeOfCustomer(customer);
        }
    }

    public abstract class SushiCustomersController : MonoBehaviour
    {
        public int UniqueId => uniqueId;

        [SerializeField]
        private int uniqueId;
        
        protected SushiCustomersConfiguration customersConfig;
        protected SushiCustomersProvider customersProvider;
        
        public virtual void Init(SushiCustomersConfiguration config, SushiCustomersProvider sushiCustomersProvider)
        {
            // The same two handlers are removed in Deinit, so Init and Deinit must be called in
            // pairs to avoid duplicate subscriptions.
            Game.CurrentSushiGameService.DayFlow.DayEnded += OnDayEnded;
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged += OnCurrentDayPhaseChanged;

            customersConfig = config;
            customersProvider = sushiCustomersProvider;
        }

        public virtual void Deinit()
        {
            Game.CurrentSushiGameService.DayFlow.DayEnded -= OnDayEnded;
            Game.CurrentSushiGameService.SushiTime.CurrentPhaseChanged -= OnCurrentDayPhaseChanged;

            customersConfig = null;
        }

        protected virtual void OnDayEnded()
        {
        }

        protected virtual void OnCurrentDayPhaseChanged(SushiDayPhase previous, SushiDayPhase current)
        {
            
        }

        public abstract ISushiCustomersControllerSaveData Save();
        public abstract void Load(ISushiCustomersControllerSaveData data);

        /// <summary>
        /// When the provider throws InvalidOperationException for the id, the error is logged and a
        /// random customer is returned, so an unknown saved id still yields a customer.
        /// </summary>
        protected SushiCustomer GetCustomer(string prefabId, SushiCustomersProvider customersProvider)
        {
            try
            {
                return customersProvider.GetCustomer(prefabId);
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError($"The following exception occured when trying to get customer with id={prefabId} and was handled by providing a random customer:\n{e.Message}");
                return customersProvider.GetRandomCustomer();
            }
        }
    }
}

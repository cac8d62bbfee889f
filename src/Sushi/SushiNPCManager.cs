/*
 * The sushi scene's owner of the customers controllers. On Start it hands each controller the
 * customers configuration and the scene's customer provider, and registers for saving; OnDestroy
 * undoes both. Its save pack keeps each controller's data under the controller's UniqueId, and
 * loading gives each controller its own data back. It loads before the orders (SavePriority -1),
 * so customers replaced by a load let go of their old orders before the saved orders return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleTix;

namespace Sushi
{
    public class SushiNPCManager : TemporalSingleton<SushiNPCManager>, ISaveable
    {
        [Serializable]
        private class SaveData : ISavePack
        {
            public Dictionary<int, ISushiCustomersControllerSaveData> controllers;

            public void AfterLoad()
            {
                foreach (var controller in Me.CustomersControllers)
                {
                    if (controllers.TryGetValue(controller.UniqueId, out var data))
                    {
                        controller.Load(data);
                    }
                }
            }
        }

        public SushiCustomersProvider CustomersProvider;
        public List<SushiCustomersController> CustomersControllers = new List<SushiCustomersController>();

        public bool SaveInDefaultSave => false;
        public int SavePriority => -1;

        private void Start()
        {
            foreach (var controller in CustomersControllers)
            {
                controller.Init(Game.Configurations.Sushi.Customers, CustomersProvider);
            }
            Game.SaveLoadManager.RegisterToSaveAsUnique(this);
        }

        private void OnDestroy()
        {
            foreach (var controller in CustomersControllers)
            {
                controller.Deinit();
            }
            Game.SaveLoadManager.UnregisterFromSave(this);
        }

        public ISavePack SaveYourself()
        {
            return new SaveData { controllers = CustomersControllers.ToDictionary(x => x.UniqueId, x => x.Save()) };
        }
    }
}

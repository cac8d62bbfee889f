/*
 * Creates the kitchen services once, starts them through an InitializationQueue, stops them
 * together, and forwards the kitchen scene and leaving events to each one. The constructor builds
 * every service and lists it in ServicesCollection, so Initialize, Deinitialize and the Handle
 * methods all reach the same instances in the same order. Initialized becomes true only when the
 * queue reports that every service has finished, and false again after Deinitialize.
 */
using Initialization;
using System.Collections.Generic;
using UnityEngine;

public class KitchenServices : IInitializable
{
    public Baking.Phone.MobileNotifications MobileNotifications { get; private set; }
    public IToolsService Tools { get; private set; }
    public IObjectsFactoryService ObjectsFactory { get; private set; }
    public IFracturedObjectsService FracturedObjects { get; private set; }
    public IKitchenInputService KitchenInput { get; private set; }
    public IObjectContainerService ObjectContainer { get; private set; }
    public IStandsService Stands { get; private set; }

    public bool Initialized { get; private set; }

    public bool SaveInDefaultSave => true;

    public int SavePriority => 0;

    /// <summary>
    /// Holds the services in creation order, which is the order the Handle methods notify them.
    /// </summary>
    private List<IKitchenService> ServicesCollection { get; set; } = new List<IKitchenService>();

    public KitchenServices()
    {
        MobileNotifications = new Baking.Phone.MobileNotifications();
        Tools = new ToolsService();
        ObjectsFactory = new ObjectsFactoryService();
        FracturedObjects = new FracturedObjectsService();
        KitchenInput = new KitchenInputService();
        Stands = new StandsService();
        ObjectContainer = new ObjectContainerService();

        ServicesCollection.Add(MobileNotifications);
        ServicesCollection.Add(Tools);
        ServicesCollection.Add(ObjectsFactory);
        ServicesCollection.Add(FracturedObjects);
        ServicesCollection.Add(KitchenInput);
        ServicesCollection.Add(Stands);
        ServicesCollection.Add(ObjectContainer);
    }

    /// <summary>
    /// Initialized is set and the callback runs only when InitializeAll reports completion, so
    /// callers should wait for the callback before using the services.
    /// </summary>
    public void Initialize(System.Action initialized)
    {
        InitializationQueue queue = new InitializationQueue();

        queue.Add(MobileNotifications);
        queue.Add(Tools);
        queue.Add(ObjectsFactory);
        queue.Add(FracturedObjects);
        queue.Add(KitchenInput);
        queue.Add(Stands);
        queue.Add(ObjectContainer);

        queue.InitializeAll(() =>
        {
            Initialized = true;
            initialized?.Invoke();
        });
    }

    /// <summary>
    /// Each service's Deinitialize is called directly in queue order, and Initialized is then
    /// cleared.
    /// </summary>
    public void Deinitialize()
    {
        MobileNotifications.Deinitialize();
        Tools.Deinitialize();
        ObjectsFactory.Deinitialize();
        FracturedObjects.Deinitialize();
        KitchenInput.Deinitialize();
        Stands.Deinitialize();
        ObjectContainer.Deinitialize();

        Initialized = false;
    }

    public void HandleLeavingKitchenGame()
    {
        foreach (IKitchenService service in ServicesCollection)
        {
            service.HandleLeavingKitchenGame();
        }
    }

    public void HandleKitchenSceneLoaded()
    {
        foreach (IKitchenService service in ServicesCollection)
        {
            service.HandleKitchenSceneLoaded();
        }
    }

    public void HandleKitchenSceneShown()
    {
        foreach (IKitchenService service in ServicesCollection)
        {
            service.HandleKitchenSceneShown();
        }
    }
}

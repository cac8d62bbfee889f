/*
 * Builds the kitchen scene the way the engine would load it: a floor, the GUI with its throw bar
 * and pause menu, the player with its camera point, camera and hand, and the sushi bar's
 * customers (provider, one checkout slot, the special and environment customer controllers and
 * the NPC manager that owns them).
 */
using CS.GUI;
using Sushi;
using UnityEngine;

/// <summary>
/// Builds the kitchen and sushi objects in code instead of loading a scene; the host calls Build
/// and then BuildSushi after Game.Start and before the kitchen scene hooks.
/// </summary>
public static class KitchenScene
{
    /// <summary>
    /// Unity's built-in layer 2 is Ignore Raycast, so raycasts using the default layer mask pass
    /// through the player's own colliders.
    /// </summary>
    public const int PlayerLayer = 2;

    public static Player Build()
    {
        var floor = new GameObject("Floor");
        // The box is 1 unit tall and centred at y = -0.5, so its top face lies at y = 0 and spans
        // 50 by 50 units.
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        floor.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 50f);

        var gui = new GameObject("GUIKitchen").AddComponent<GUIKitchen>();
        gui.throwProgressBar = new GameObject("ThrowProgressBar").AddComponent<ProgressBar>();
        // The throw bar starts hidden.
        gui.throwProgressBar.gameObject.SetActive(false);
        gui.pauseMenu = new GameObject("PauseMenu").AddComponent<GUIGenericWindow>();

        var playerObject = new GameObject("Player");
        playerObject.layer = PlayerLayer;
        // Starts the player 1 unit above the floor's top face.
        playerObject.transform.position = new Vector3(0f, 1f, 0f);
        var player = playerObject.AddComponent<Player>();
        player.normalStandHeight = 0.8f;
        player.crouchingHeight = 0.3f;
        player.walkZeroAcc = 0.1f;
        player.walkAcc = 5f;
        player.walkNAcc = 5f;
        // Over the range 0 to 1, the acceleration curve rises from 0 to 1 while the deceleration
        // curve falls from 1 to 0.
        player.accCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        player.naccCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        player.ignoredOnMove = 1;

        var cameraPoint = new GameObject("CameraPoint").transform;
        // Passing false keeps local coordinates, so the local position set next is relative to the
        // player: 0.8 above its origin, at world y = 1.8.
        cameraPoint.SetParent(playerObject.transform, false);
        cameraPoint.localPosition = new Vector3(0f, 0.8f, 0f);
        player.CameraPoint = cameraPoint;

        // The MainCamera tag is what lets Camera.main find this camera, which ActionsManager.Throw
        // uses for its default throw direction.
        var cameraObject = new GameObject("Camera") { tag = "MainCamera" };
        cameraObject.transform.SetParent(cameraPoint, false);
        cameraObject.AddComponent<Camera>();
        // FpsCamera.Awake runs during AddComponent and takes the Camera on the same object as
        // normalCamera, so the Camera has to be added first.
        cameraObject.AddComponent<FpsCamera>();

        var hand = new GameObject("Hand").AddComponent<PlayerHandSpawnPoint>();
        // As a child of the camera, the hand turns with the view. It sits 0.3 to the right, 0.3
        // below and 0.6 in front of the camera.
        hand.transform.SetParent(cameraObject.transform, false);
        hand.transform.localPosition = new Vector3(0.3f, -0.3f, 0.6f);
        player.MainSpawnPoint = hand;
        return player;
    }

    public static SushiNPCManager BuildSushi()
    {
        var provider = new GameObject("CustomersProvider").AddComponent<SushiCustomersProvider>();
        provider.SpawnPoints.Add(Point(new Vector3(3f, 0f, 0f)));
        provider.FinalDestinations.Add(Point(new Vector3(-10f, 0f, 0f)));
        var chain = new SushiCustomersProvider.PointsOfInterestsChain { Type = SushiCustomersProvider.PointsOfInterestsType.Street };
        chain.Points.Add(Point(new Vector3(5f, 0f, 5f)));
        provider.PointsOfInterestsChains.Add(chain);
        // The factory builds a new customer object, with a collider, a clickable and the customer
        // component, each time the provider asks for "guest".
        provider.AddPrefab("guest", () =>
        {
            var customer = new GameObject("Customer") { layer = 8 };
            customer.AddComponent<BoxCollider>();
            customer.AddComponent<SushiCustomerClickable>();
            return customer.AddComponent<SushiCustomer>();
        });

        var slot = new GameObject("CheckoutSlot").AddComponent<SushiCheckoutSlot>();
        slot.NavMeshAgentTarget = Point(new Vector3(0f, 0f, 2f));
        slot.LookAtTarget = Point(Vector3.zero);
        slot.SlotSpawnPoints.Add(new GameObject("DishSpawnPoint").AddComponent<SpawnPoint>());

        var special = new GameObject("SpecialCustomers").AddComponent<SushiSpecialCustomersController>();
        special.CheckoutSlots.Add(slot);
        // FromJsonOverwrite writes the serialized uniqueId field, which has no other setter here.
        // The two controllers get the distinct values 1 and 2.
        JsonUtility.FromJsonOverwrite("{\"uniqueId\":1}", special);
        var environment = new GameObject("EnvironmentCustomers").AddComponent<SushiEnvironmentCustomerController>();
        JsonUtility.FromJsonOverwrite("{\"uniqueId\":2}", environment);

        // Awake runs as soon as the component is added, so the manager's provider and controllers
        // are not assigned yet when it runs.
        var npcManager = new GameObject("NPCManager").AddComponent<SushiNPCManager>();
        npcManager.CustomersProvider = provider;
        npcManager.CustomersControllers.Add(special);
        npcManager.CustomersControllers.Add(environment);
        return npcManager;
    }

    /// <summary>
    /// Creates an unparented transform at the given world position. It serves as every spawn point,
    /// destination and target above.
    /// </summary>
    private static Transform Point(Vector3 position)
    {
        var point = new GameObject("Point").transform;
        point.position = position;
        return point;
    }
}

/*
 * Builds the kitchen scene the way the engine would load it: a floor, the GUI with its throw bar
 * and pause menu, and the player with its camera point, camera and hand.
 */
using CS.GUI;
using UnityEngine;

public static class KitchenScene
{
    public const int PlayerLayer = 2;

    public static Player Build()
    {
        var floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        floor.AddComponent<BoxCollider>().size = new Vector3(50f, 1f, 50f);

        var gui = new GameObject("GUIKitchen").AddComponent<GUIKitchen>();
        gui.throwProgressBar = new GameObject("ThrowProgressBar").AddComponent<ProgressBar>();
        gui.throwProgressBar.gameObject.SetActive(false);
        gui.pauseMenu = new GameObject("PauseMenu").AddComponent<GUIGenericWindow>();

        var playerObject = new GameObject("Player");
        playerObject.layer = PlayerLayer;
        playerObject.transform.position = new Vector3(0f, 1f, 0f);
        var player = playerObject.AddComponent<Player>();
        player.normalStandHeight = 0.8f;
        player.crouchingHeight = 0.3f;
        player.walkZeroAcc = 0.1f;
        player.walkAcc = 5f;
        player.walkNAcc = 5f;
        player.accCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        player.naccCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        player.ignoredOnMove = 1;

        var cameraPoint = new GameObject("CameraPoint").transform;
        cameraPoint.SetParent(playerObject.transform, false);
        cameraPoint.localPosition = new Vector3(0f, 0.8f, 0f);
        player.CameraPoint = cameraPoint;

        var cameraObject = new GameObject("Camera") { tag = "MainCamera" };
        cameraObject.transform.SetParent(cameraPoint, false);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<FpsCamera>();

        var hand = new GameObject("Hand").AddComponent<PlayerHandSpawnPoint>();
        hand.transform.SetParent(cameraObject.transform, false);
        hand.transform.localPosition = new Vector3(0.3f, -0.3f, 0.6f);
        player.MainSpawnPoint = hand;
        return player;
    }
}

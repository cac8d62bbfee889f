/*
 * The game's service locator and its start. Start does what the engine's first scene does: it
 * creates the game object that hosts coroutines and the game-wide managers, reads the
 * configurations from the data folder, creates the input, save system, perks, kitchen services,
 * kitchen game service and sushi game service, and initializes the services in order through an
 * InitializationQueue. Initialized turns true once every service has reported. The host calls the
 * kitchen scene hooks when it has built and shows a scene; a start that continues from the quick
 * save loads it once the kitchen scene has loaded and started.
 */
using System;
using CS;
using Initialization;
using LanleTix;
using MelteNix.Kitchen.Models;
using UnityEngine;

public static class Game
{
    public static GameConfigurations Configurations { get; private set; }
    public static CoroutineRunner Coroutines { get; private set; }
    public static GameInput Input { get; private set; }
    public static SaveLoadManager SaveLoadManager { get; private set; }
    public static KitchenServices KitchenServices { get; private set; }
    public static KitchenGameService CurrentGameService { get; private set; }
    public static Sushi.SushiGameService CurrentSushiGameService { get; private set; }
    public static bool Initialized { get; private set; }

    private static bool continueFromQuickSave;

    public static void Start(bool continueFromQuickSave = false, Action started = null)
    {
        Game.continueFromQuickSave = continueFromQuickSave;
        Initialized = false;
        Movable.lastGlobalId = 0;

        Configurations = new GameConfigurations();
        Configurations.Load(Application.dataPath);
        SkillSystem.Initialize(Configurations.Common.Perks);
        Input = new GameInput();
        SaveLoadManager = new SaveLoadManager();

        var root = new GameObject("Game");
        Coroutines = root.AddComponent<CoroutineRunner>();
        root.AddComponent<GameManager>();
        root.AddComponent<AchievementsManager>();
        root.AddComponent<PlayerStats>();
        root.AddComponent<ProductsManager>();
        root.AddComponent<ActionsManager>();
        root.AddComponent<CustomOutlineManager>();
        root.AddComponent<ContextStrategyController>();
        root.AddComponent<PhotoModeEffects>();

        KitchenServices = new KitchenServices();
        CurrentGameService = new KitchenGameService();
        CurrentSushiGameService = new Sushi.SushiGameService();

        var queue = new InitializationQueue();
        queue.Add(KitchenServices);
        queue.Add(CurrentGameService);
        queue.Add(CurrentSushiGameService);
        queue.InitializeAll(() =>
        {
            Initialized = true;
            started?.Invoke();
        });
    }

    /// <summary>
    /// A start that continues from the quick save loads it on the next frame, once the scene's
    /// objects have started.
    /// </summary>
    public static void HandleKitchenSceneLoaded()
    {
        KitchenServices.HandleKitchenSceneLoaded();
        if (continueFromQuickSave)
            Coroutines.StartWaitForNextFrame(() => SaveLoadManager.QuickLoad());
    }

    /// <summary>
    /// Play begins with the cursor locked and hidden, as when the game window gains focus during
    /// a game.
    /// </summary>
    public static void HandleKitchenSceneShown()
    {
        GameManager.DuringGame = true;
        KitchenServices.HandleKitchenSceneShown();
        ((KitchenInputService)KitchenServices.KitchenInput).SetCursor(true, false);
    }

    public static void HandleLeavingKitchenGame()
    {
        GameManager.DuringGame = false;
        KitchenServices.HandleLeavingKitchenGame();
    }
}

/*
 * The game's start and shared services: the start, quick save and load, JSON objects, and the
 * rules they rest on (the initialization queue, the save order).
 */
using System;
using System.Collections.Generic;
using System.IO;
using Initialization;
using UnityEngine;
using Xunit;

public class CoreTests : KitchenTest
{
    /// <summary>
    /// Shared static record of the hooks LoggedPack sees, such as "save a" or "load a"; it outlives
    /// each test, so tests clear it before the steps they check, and KitchenTest turns off parallel
    /// runs so no two tests write it at once.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// A save pack that only logs each hook with its name, so the order in which the
    /// SaveLoadManager calls the hooks can be read from Log.
    /// </summary>
    public class LoggedPack : ISavePack, ILoadActionsHandler
    {
        public string name;
        public byte[] payload;

        public void AfterLoad() => Log.Add("load " + name);
        public void BeforeSave() => Log.Add("save " + name);
        public void HandleAfterLoadAll() => Log.Add("all " + name);

        /// <summary>
        /// The id is the name's length, so packs "a" and "b" both use id 1; a pack without a
        /// payload reports no binary data.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            id = name.Length;
            data = payload;
            return payload != null;
        }

        /// <summary>
        /// Logs the first byte stored under id 1. The save-order test expects "binary a 9" although
        /// "a" has no payload, so each pack is handed the binary data gathered from all packs,
        /// where "b" put its byte 9 under id 1.
        /// </summary>
        public void DeserializeBinary(Dictionary<int, byte[]> data) => Log.Add($"binary {name} {data[1][0]}");
    }

    /// <summary>
    /// Each save asks it for a fresh LoggedPack carrying its name and payload, and its priority
    /// sets its place in the save order.
    /// </summary>
    private class Saveable : ISaveable
    {
        public string name;
        public int priority;
        public byte[] payload;
        public bool SaveInDefaultSave => true;
        public int SavePriority => priority;
        public ISavePack SaveYourself() => new LoggedPack { name = name, payload = payload };
    }

    private class Service : IInitializable
    {
        public Action callback;
        /// <summary>
        /// True once Initialize has run and kept the callback; the queue test then calls that
        /// callback itself to mark the service done.
        /// </summary>
        public bool Initialized => callback != null;
        public void Initialize(Action initialized) => callback = initialized;
        public void Deinitialize() { }
    }

    /// <summary>
    /// Records that the JSON code called the serialize and deserialize hooks.
    /// </summary>
    private class HookedRecipe : Recipe
    {
        public bool beforeSerialize;
        public bool afterDeserialize;
        public override void BeforeSerialize() => beforeSerialize = true;
        public override void AfterDeserialize() => afterDeserialize = true;
    }

    [Fact]
    public void StartInitializesEveryServiceAndSceneHooksReachThem()
    {
        // Game.Start has already run in KitchenTest's constructor, so these lines check the
        // services it set up and one configured value.
        Assert.True(Game.Initialized);
        Assert.True(Game.Configurations.Initialized);
        Assert.True(Game.KitchenServices.Initialized);
        Assert.True(Game.KitchenServices.KitchenInput.Initialized);
        Assert.True(Game.CurrentSushiGameService.Orders.Initialized);
        Assert.Equal(0.5f, Game.KitchenServices.KitchenInput.maxHoverRange);
        Assert.True(SkillSystem.TryGetPerkStatic(out CS.Skills.QuickSteps _));

        // Showing the kitchen adds a KitchenInputServiceUpdater to the scene, and leaving the
        // kitchen game removes it again.
        ShowKitchen();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<KitchenInputServiceUpdater>());
        Game.HandleLeavingKitchenGame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<KitchenInputServiceUpdater>());
    }

    // A shrimp (prefab 1), as the scene holds one and the factory builds it.
    private static GameObject Shrimp()
    {
        // The factory is handed this method itself, so each shrimp it respawns is built the same
        // way as this one.
        var shrimp = new GameObject("Shrimp").AddComponent<Sushi.SushiProductPart>();
        shrimp.PrefabId = 1;
        Game.KitchenServices.ObjectsFactory.RegisterPrefab(1, Shrimp);
        return shrimp.gameObject;
    }

    [Fact]
    public void QuickSaveAndLoadBringsTheStateBack()
    {
        ShowKitchen();
        KitchenScene.BuildSushi();
        Shrimp();
        new GameObject().AddComponent<Sushi.SushiProductPart>().PrefabId = 2; // the next scene has no prefab 2
        Shrimp(); // saved after it, respawned by the load
        var orders = Game.CurrentSushiGameService.Orders;
        orders.PrepareAvailableOrders();
        int order = orders.CreateRandomOrderWithUnlockedSet();
        Game.CurrentSushiGameService.PlayerStats.GachaPoints = 7;
        Game.CurrentSushiGameService.Recipes.UpgradeRecipe(16, 2);
        // The frame after the press is the one on which the game reads the "Quicksave" button and
        // saves.
        Frames(1);
        EngineHost.Press("Quicksave");
        Frames(1);
        // Cleared after the save, so the 7 read back later can only come from the file.
        Game.CurrentSushiGameService.PlayerStats.GachaPoints = 0;

        // Reset wipes the engine world; the game is then started again from the quick save, and
        // the kitchen scene is rebuilt with a shrimp of its own, as a new scene would hold.
        EngineHost.Reset();
        Game.Start(continueFromQuickSave: true);
        KitchenScene.Build();
        KitchenScene.BuildSushi();
        Shrimp();
        Game.HandleKitchenSceneLoaded();
        Frames(1);

        // Two product parts after loading: the scene's shrimp plus the one the load respawns,
        // while the part with prefab 2 is not brought back.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Sushi.SushiProductPart>().Length);
        Assert.True(Game.CurrentSushiGameService.Recipes.IsUnlocked(Game.Configurations.Sushi.Recipes.GetSet(2)));

        Assert.Equal(7, Game.CurrentSushiGameService.PlayerStats.GachaPoints);
        Assert.Equal(3, Game.CurrentSushiGameService.Recipes.GetRecipeUpgradeLevel(16));
        // The order created before the save still exists and is still waiting for a customer.
        Assert.True(Game.CurrentSushiGameService.Orders.TryGetOrderState(order, out var state));
        Assert.Equal(Sushi.SushiOrderState.AwaitingCustomer, state);
    }

    [Fact]
    public void JsonObjectsAreSavedAndReadBackWithTheirHooks()
    {
        var recipe = new HookedRecipe { JsonID = 42, Name = "Tuna roll", ProductIds = { 4, 5 } };
        // Saving writes Recipe_<JsonID>.txt into JsonsTestPath, here Recipe_42.txt; the file is
        // read and deleted at once, so the folder keeps only the files it had before.
        JsonSerialization.SerializeAndSaveObject(recipe);
        string path = Path.Combine(JsonSerialization.JsonsTestPath, "Recipe_42.txt");
        string json = File.ReadAllText(path);
        File.Delete(path);

        Assert.True(recipe.beforeSerialize);
        var back = JsonSerialization.DeserializeObject<HookedRecipe>(json);
        Assert.True(back.afterDeserialize);
        Assert.Equal(new List<int> { 4, 5 }, back.ProductIds);
        // Recipe_1.txt is a file already in that folder, read through the recipe-specific reader.
        Recipe shipped = JsonSerialization.DeserializeRecipe(File.ReadAllText(Path.Combine(JsonSerialization.JsonsTestPath, "Recipe_1.txt")));
        Assert.Equal(1, shipped.JsonID);
    }

    [Fact]
    public void QueueReportsOnceEveryServiceCalledBack()
    {
        var first = new Service();
        var second = new Service();
        var queue = new InitializationQueue();
        queue.Add(first);
        queue.Add(second);
        int done = 0;
        // InitializeAll starts both services; done must fire once, and only after each service has
        // called back.
        queue.InitializeAll(() => done++);

        Assert.True(first.Initialized && second.Initialized);
        // A second call from the same service does not count as another service finishing, so done
        // stays 0 until the first service calls back.
        second.callback();
        second.callback();
        Assert.Equal(0, done);
        first.callback();
        Assert.Equal(1, done);
    }

    [Fact]
    public void SaveRunsByPriorityAndLoadRunsAfterLoadBeforeHandlers()
    {
        var manager = new SaveLoadManager();
        manager.RegisterToSave(new Saveable { name = "b", priority = 5, payload = new byte[] { 9 } });
        manager.RegisterToSave(new Saveable { name = "a", priority = 1 });
        var dropped = new Saveable { name = "c", priority = 0 };
        manager.RegisterToSave(dropped);
        manager.UnregisterFromSave(dropped);
        string path = Path.Combine(Application.persistentDataPath, "order.json");
        // Log is static and may still hold entries from earlier tests, so it is emptied before the
        // save is checked.
        Log.Clear();

        // Saving goes lowest priority first, so "a" (priority 1) comes before "b" (priority 5),
        // and "c", unregistered before the save, never appears.
        manager.Save(path);
        Assert.Equal(new[] { "save a", "save b" }, Log.FindAll(x => x.StartsWith("save ")));
        Log.Clear();
        // Load returns true for the file just written and false for a path with no file.
        Assert.True(manager.Load(path));
        Assert.False(manager.Load(path + ".missing"));
        File.Delete(path);

        // On load every pack first gets the binary data, then each AfterLoad runs, and only then
        // each HandleAfterLoadAll, with the packs in save order throughout.
        Assert.Equal(new[] { "binary a 9", "binary b 9", "load a", "load b", "all a", "all b" }, Log);
    }
}

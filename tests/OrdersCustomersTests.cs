/*
 * Sushi orders and customers: orders, the special customer, environment customers, the
 * order timing and reroll rules, and save and load of orders and customers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sushi;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class OrdersCustomersTests : KitchenTest
{
    private static SushiOrderManager Orders => Game.CurrentSushiGameService.Orders;

    private static SushiSet Set(int id) => Game.Configurations.Sushi.Recipes.GetSet(id);

    /// <summary>
    /// Finds a customer by the name of its parent object, "SpecialCustomers" or
    /// "EnvironmentCustomers"; null when no such customer is in the scene.
    /// </summary>
    private static SushiCustomer Customer(string controller) =>
        Object.FindObjectsOfType<SushiCustomer>().FirstOrDefault(x => x.transform.parent.name == controller);

    /// <summary>
    /// Returns the out value whatever TryGetOrderState returns, so an id it does not know yields
    /// the state it reports then, which is Unknown in the save-and-load test.
    /// </summary>
    private static SushiOrderState State(int id) => Orders.TryGetOrderState(id, out var state) ? state : state;

    /// <summary>
    /// -1 marks an id with no order data; otherwise this is the order's template id (UniqueId).
    /// </summary>
    private static int Template(int id) => Orders.TryGetOrderData(id, out var data) ? data.UniqueId : -1;

    /// <summary>
    /// Advances in 0.5 s frames while the elapsed count is below seconds, so Run(10) runs 20 frames
    /// and Run(29.5) runs 59 frames; a length that is not a multiple of 0.5 rounds up to the next
    /// multiple.
    /// </summary>
    private static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += 0.5f)
            EngineHost.Frame(0.5f);
    }

    /// <summary>
    /// Runs frames of dt until the condition holds, giving up after 2000 frames (1000 s of game
    /// time at the default 0.5 s), then fails the test if it still does not hold.
    /// </summary>
    private static void Until(Func<bool> condition, float dt = 0.5f)
    {
        for (int i = 0; i < 2000 && !condition(); i++)
            EngineHost.Frame(dt);
        Assert.True(condition());
    }

    /// <summary>
    /// Press, then one frame in which the game sees the button held, then release before any later
    /// frame.
    /// </summary>
    private static void Tap(string button)
    {
        EngineHost.Press(button);
        EngineHost.Frame();
        EngineHost.Release(button);
    }

    /// <summary>
    /// Subscribes to every order event and records each as "&lt;event&gt; &lt;id&gt;" in firing
    /// order; the handlers stay attached for the rest of the test.
    /// </summary>
    private static List<string> Record()
    {
        var log = new List<string>();
        Orders.OrderCreated += x => log.Add($"created {x}");
        Orders.OrderPending += x => log.Add($"pending {x}");
        Orders.OrderActivated += x => log.Add($"active {x}");
        Orders.OrderServed += x => log.Add($"served {x}");
        Orders.OrderDeclined += x => log.Add($"declined {x}");
        Orders.OrderExpired += x => log.Add($"expired {x}");
        Orders.OrderRerolled += x => log.Add($"rerolled {x}");
        return log;
    }

    /// <summary>
    /// The sushi bar with its checkout slot in the player's reach.
    /// </summary>
    private static void SushiBar()
    {
        ShowKitchen();
        KitchenScene.BuildSushi();
        Object.FindObjectOfType<SushiCheckoutSlot>().NavMeshAgentTarget.position = new Vector3(0f, 1.5f, 1.5f);
    }

    /// <summary>
    /// Waits for the special customer's pending order, hovered by the player.
    /// </summary>
    private static int PendingOrder()
    {
        // Waits for the special customer's order to appear among the active orders; two more
        // frames let the player's hover settle on the customer, and Single fails if more than one
        // order is listed.
        Until(() => Orders.GetActiveOrders().Any());
        Frames(2);
        return Orders.GetActiveOrders().Single();
    }

    /// <summary>
    /// A plate with the pieces of the order's set lying in its trigger, put on the slot.
    /// </summary>
    private static void ServeDish(int orderId)
    {
        Orders.TryGetOrderData(orderId, out var data);
        var plate = new GameObject("Plate").AddComponent<SushiPlateContainer>();
        plate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        plate.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // One piece per product of each set element, tagged with the element's recipe id; like the
        // plate they stay at the origin, inside its trigger.
        foreach (var element in data.Set.SushiSetElements)
            for (int i = 0; i < element.ProductCount; i++)
            {
                var piece = new GameObject("Sushi").AddComponent<SushiProductPart>();
                piece.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
                piece.stats.productID = element.RecipeId;
            }
        // A frame lets the physics step register the pieces inside the plate's trigger before the
        // plate is put on the slot's first spawn point, which serves the order.
        EngineHost.Frame();
        Object.FindObjectOfType<SushiCheckoutSlot>().SlotSpawnPoints[0].RegisterMovable(plate);
    }

    [Fact]
    public void OrdersFollowTheirStatesAgainstTheDayClock()
    {
        var log = Record();
        // With recipe 2 locked only template 1 is left for random orders, yet CreateOrderForSet
        // still builds an order for set 2 (template 2, id 4).
        Game.CurrentSushiGameService.Recipes.LockRecipe(2);
        Orders.PrepareAvailableOrders();
        var ids = Enumerable.Range(0, 4).Select(_ => Orders.CreateRandomOrderWithUnlockedSet()).ToList();
        // Ids are handed out from 0 in creation order.
        Assert.Equal(new[] { 0, 1, 2, 3 }, ids);
        Assert.All(ids, x => Assert.Equal(1, Template(x)));
        Assert.Equal(2, Template(Orders.CreateOrderForSet(Set(2))));
        Assert.Equal(SushiOrderState.AwaitingCustomer, State(0));

        Orders.SetOrderPending(0);
        Assert.Equal(30f, Orders.GetOrderMaxDuration(0));
        Run(10f);
        Assert.Equal(20f, Orders.GetOrderRemainingTime(0));
        // Activating switches to the 120 s active limit, counted from activation.
        Orders.SetOrderActive(0);
        Assert.Equal(120f, Orders.GetOrderMaxDuration(0));
        Run(20f);
        Assert.Equal(100f, Orders.GetOrderRemainingTime(0));
        Orders.SetOrderServed(0);
        Assert.Equal(SushiOrderState.Finished, State(0));
        // Completion time counts from activation: the order was served 20 s after it, though it
        // had been pending 10 s before.
        Assert.Equal(20f, Orders.GetOrderCompletionTime(0));
        Assert.Empty(Orders.GetActiveOrders());
        Assert.Equal(new[] { "created 0", "created 1", "created 2", "created 3", "created 4", "pending 0", "active 0", "served 0" }, log);
    }

    [Fact]
    public void PendingOrdersDeclineAndActiveOrdersExpireWithBePatient()
    {
        var log = Record();
        SkillSystem.TryGetPerkStatic(out BePatient patient);
        // With BePatient unlocked an active order gets 180 s, while a pending one keeps its 30 s.
        patient.IsUnlock = true;
        int pending = Orders.CreateOrderForSet(Set(1));
        int active = Orders.CreateOrderForSet(Set(1));
        Orders.SetOrderPending(pending);
        Orders.SetOrderPending(active);
        Orders.SetOrderActive(active);
        Assert.Equal(180f, Orders.GetOrderMaxDuration(active));
        // Pending since the start, the first order is still pending at 29.5 s and is declined by
        // 30.5 s.
        Run(29.5f);
        Assert.Equal(SushiOrderState.Pending, State(pending));
        Run(1f);
        Assert.Equal(SushiOrderState.Declined, State(pending));
        // The active order has then run 30.5 s; 149 s more gives 179.5 s, still active, and one
        // more second passes 180 s and expires it, with the full 180 s as its completion time.
        Run(149f);
        Assert.Equal(SushiOrderState.Active, State(active));
        Run(1f);
        Assert.Equal(SushiOrderState.Expired, State(active));
        Assert.Equal(new[] { active }, Orders.GetExpiredOrders());
        Assert.Equal(180f, Orders.GetOrderCompletionTime(active));
        Assert.Equal(new[] { $"declined {pending}", $"expired {active}" }, log.Where(x => x.StartsWith("declined") || x.StartsWith("expired")));

        // With the day's time limit off, a pending order no longer declines, even after 60 s.
        Game.CurrentSushiGameService.SushiTime.TimeLimitEnabled = false;
        int late = Orders.CreateOrderForSet(Set(1));
        Orders.SetOrderPending(late);
        Run(60f);
        Assert.Equal(SushiOrderState.Pending, State(late));
    }

    [Fact]
    public void RerollNeedsNotTodayAnActiveOrderAndAnotherTemplate()
    {
        var log = Record();
        SkillSystem.TryGetPerkStatic(out NotToday notToday);
        int id = Orders.CreateOrderForSet(Set(1));
        // Rerolling needs an active order: a pending one cannot be rerolled even with NotToday
        // unlocked, and RerollOrder then throws.
        Orders.SetOrderPending(id);
        notToday.IsUnlock = true;
        Assert.False(Orders.CanRerollOrder(id));
        Assert.Throws<InvalidOperationException>(() => Orders.RerollOrder(id));
        Orders.SetOrderActive(id);
        notToday.IsUnlock = false;
        Assert.False(Orders.CanRerollOrder(id));
        notToday.IsUnlock = true;
        Assert.True(Orders.CanRerollOrder(id));
        Run(10f);
        // The reroll swaps in template 2, keeps the order active and sets its remaining time to
        // 180 s, although 10 s had run.
        Orders.RerollOrder(id);
        Assert.Equal(2, Template(id));
        Assert.Equal(SushiOrderState.Active, State(id));
        Assert.Equal(180f, Orders.GetOrderRemainingTime(id));
        Assert.Equal($"rerolled {id}", log.Last());
        // The one available reroll is now spent, so CanRerollOrder is false again until sandbox
        // mode lifts that limit.
        Assert.Equal(0, Orders.GetAvailableRerollsCount());
        Assert.False(Orders.CanRerollOrder(id));
        Assert.Throws<InvalidOperationException>(() => Orders.RerollOrder(id));
        GameManager.Me.IsSandboxMode = true;
        Assert.True(Orders.CanRerollOrder(id));
        // Locking recipe 1 and preparing the orders again leaves no other template to switch to,
        // so the reroll throws even in sandbox mode.
        Game.CurrentSushiGameService.Recipes.LockRecipe(1);
        Orders.PrepareAvailableOrders();
        Assert.Throws<InvalidOperationException>(() => Orders.RerollOrder(id));
    }

    [Fact]
    public void SpecialCustomerTakesOrderAndLeaves()
    {
        SushiBar();
        int id = PendingOrder();
        var slot = Object.FindObjectOfType<SushiCheckoutSlot>();
        var customer = Customer("SpecialCustomers");
        // The customer has walked to the slot's target and taken the slot; SushiBar put that
        // target in the player's reach, so the customer is hovered and a click accepts the order.
        Assert.Equal(slot.NavMeshAgentTarget.position, customer.transform.position);
        Assert.True(slot.IsOccupied);
        Assert.True(customer.SushiCustomerClickable.IsHovered);
        Tap("LeftClick");
        Assert.Equal(SushiOrderState.Active, State(id));
        ServeDish(id);
        Assert.Equal(SushiOrderState.Finished, State(id));
        // Serving awards the template's configured experience, and that is then the whole total.
        Assert.Equal(Game.Configurations.Sushi.Orders.GetOrder(Template(id)).Experience, Game.CurrentSushiGameService.PlayerStats.TotalExp);
        // Run(1.5) is three frames, with the customer still at the slot; the fourth frame, 2 s
        // after serving, moves it off, and it is destroyed later, which frees the slot.
        Run(1.5f);
        Assert.Equal(slot.NavMeshAgentTarget.position, customer.transform.position);
        Run(0.5f);
        Assert.NotEqual(slot.NavMeshAgentTarget.position, customer.transform.position);
        Until(() => customer == null);
        Assert.False(slot.IsOccupied);
    }

    [Fact]
    public void SpecialCustomerTakesChoicesOnlyWhenHoveredAndLeavesOnDecline()
    {
        SushiBar();
        int id = PendingOrder();
        var customer = Customer("SpecialCustomers");
        // A click while the phone is open is not taken as a choice.
        Baking.GUI.PhoneUI.PhoneController.Me.Active = true;
        Tap("LeftClick");
        Baking.GUI.PhoneUI.PhoneController.Me.Active = false;
        // Three frames of mouse X turn the view away from the customer, so the click and
        // SortPrevious that follow leave the order pending.
        EngineHost.SetAxis("Mouse X", 90f);
        Frames(3);
        EngineHost.SetAxis("Mouse X", 0f);
        Tap("LeftClick");
        Tap("SortPrevious");
        Assert.Equal(SushiOrderState.Pending, State(id));
        // One more frame of the same axis value, then three frames at rest, bring the customer
        // back under the pointer; SortPrevious then declines the order and the customer leaves.
        EngineHost.SetAxis("Mouse X", 90f);
        EngineHost.Frame();
        EngineHost.SetAxis("Mouse X", 0f);
        Frames(3);
        Tap("SortPrevious");
        Assert.Equal(SushiOrderState.Declined, State(id));
        Until(() => customer == null);
        Assert.False(Object.FindObjectOfType<SushiCheckoutSlot>().IsOccupied);
    }

    [Fact]
    public void DayPhaseChangeDeclinesTheWaitingCustomersOrder()
    {
        SushiBar();
        var slot = Object.FindObjectOfType<SushiCheckoutSlot>();
        // The slot's target is moved 870 units away, and 1 s frames run until the day reaches its
        // closing phase; order 0 is declined then, and its customer leaves and frees the slot.
        slot.NavMeshAgentTarget.position = new Vector3(0f, 0f, 870f);
        Until(() => Game.CurrentSushiGameService.SushiTime.CurrentPhase == SushiDayPhase.Closing, 1f);
        Assert.Equal(SushiOrderState.Declined, State(0));
        Until(() => !slot.IsOccupied, 1f);
        Assert.True(Customer("SpecialCustomers") == null);
    }

    [Fact]
    public void EnvironmentCustomerWalksChainLeavesAndIsClearedAtDayEnd()
    {
        ShowKitchen();
        KitchenScene.BuildSushi();
        var provider = Object.FindObjectOfType<SushiCustomersProvider>();
        // The first chain of points of interest; it stays occupied while an environment customer
        // walks it.
        var chain = provider.PointsOfInterestsChains[0];
        Until(() => Customer("EnvironmentCustomers") != null);
        var customer = Customer("EnvironmentCustomers");
        Assert.True(chain.IsOccupied);
        // Each environment customer's speed lies between 1 and 2.
        Assert.InRange(customer.MovementSpeed, 1f, 2f);
        Until(() => customer.transform.position == chain.Points[0].position);
        Until(() => customer == null);
        Assert.False(chain.IsOccupied);

        bool dayEnded = false;
        Game.CurrentSushiGameService.DayFlow.DayEnded += () => dayEnded = true;
        // The final destination is moved 5000 units off, so the next customer is still out when
        // the day ends; 2 s frames run until DayEnded fires, and one more frame removes the
        // customer and frees the chain.
        provider.FinalDestinations[0].position = new Vector3(-5000f, 0f, 0f);
        Until(() => Customer("EnvironmentCustomers") != null);
        customer = Customer("EnvironmentCustomers");
        Until(() => dayEnded, 2f);
        EngineHost.Frame();
        Assert.True(customer == null);
        Assert.False(chain.IsOccupied);
    }

    [Fact]
    public void OrdersAndCustomersSurviveSaveAndLoad()
    {
        SushiBar();
        int id = PendingOrder();
        // The click accepts the special customer's order; a second order is then made active
        // without any customer.
        Tap("LeftClick");
        int lone = Orders.CreateOrderForSet(Set(1));
        Orders.SetOrderPending(lone);
        Orders.SetOrderActive(lone);
        var point = Object.FindObjectOfType<SushiCustomersProvider>().PointsOfInterestsChains[0].Points[0].position;
        // Waits for the environment customer to reach the chain's first point, then lets half a
        // second more pass so it is between points when saved.
        Until(() => Customer("EnvironmentCustomers")?.transform.position == point);
        EngineHost.Frame(0.5f);
        var env = Customer("EnvironmentCustomers");
        var (position, speed) = (env.transform.position, env.MovementSpeed);
        float remaining = Orders.GetOrderRemainingTime(id);
        var seat = Customer("SpecialCustomers").transform.position;
        Game.SaveLoadManager.QuickSave();

        EngineHost.Reset();
        // A fresh game and scene, with one frame run, before the quick load replaces their state.
        Game.Start();
        ShowKitchen();
        KitchenScene.BuildSushi();
        EngineHost.Frame();
        Orders.SetOrderPending(Orders.CreateOrderForSet(Set(1))); // the new game's order, under the saved one's id
        Assert.True(Game.SaveLoadManager.QuickLoad());
        Assert.Equal(new[] { id }, Orders.GetActiveOrders());
        Assert.Equal(SushiOrderState.Active, State(id));
        // The second order, which had no customer, is not known after the load.
        Assert.Equal(SushiOrderState.Unknown, State(lone));
        // The load restores the remaining time saved for the accepted order.
        Assert.Equal(remaining, Orders.GetOrderRemainingTime(id));
        Assert.Equal(seat, Customer("SpecialCustomers").transform.position);
        Assert.True(Object.FindObjectOfType<SushiCheckoutSlot>().IsOccupied);
        env = Customer("EnvironmentCustomers");
        // The environment customer is back where it was, with its speed, and half a second later
        // it has moved on towards lower x.
        Assert.Equal((position, speed), (env.transform.position, env.MovementSpeed));
        EngineHost.Frame(0.5f);
        Assert.True(env.transform.position.x < position.x);
        ServeDish(id);
        Assert.Equal(SushiOrderState.Finished, State(id));

        // The quick save file is then edited as JSON and loaded again, to see how loading copes
        // with changed data.
        var path = Game.SaveLoadManager.QuickSavePath;
        var json = JObject.Parse(File.ReadAllText(path));
        foreach (var speeds in new[] { "[]", "null" }) // one speed missing, then none
        {
            json.SelectToken("$..speeds").Replace(JToken.Parse(speeds));
            File.WriteAllText(path, json.ToString());
            Assert.True(Game.SaveLoadManager.QuickLoad());
            // With speeds empty or null the load still succeeds and keeps the same environment
            // customer object rather than adding another.
            Assert.Same(env, Object.FindObjectsOfType<SushiCustomer>().Single(x => x.transform.parent.name == "EnvironmentCustomers"));
        }

        // A special customer saved as leaving is gone within 5 s of loading, and an order template
        // id that is not configured does not stop random orders from getting a valid template.
        json.SelectToken("$..currentState").Replace((int)SpecialCustomerBehaviourData.State.Leaving);
        json.SelectToken("$..availableOrdersIds").Replace(new JArray(999)); // a template no longer configured
        File.WriteAllText(path, json.ToString());
        Assert.True(Game.SaveLoadManager.QuickLoad());
        EngineHost.Frame();
        var leaving = Customer("SpecialCustomers");
        Run(5f);
        Assert.True(leaving == null);
        Assert.NotEqual(-1, Template(Orders.CreateRandomOrderWithUnlockedSet()));
    }
}

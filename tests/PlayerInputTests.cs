/*
 * Player and kitchen input, driven through the engine stand-in's frames and device
 * input, then the raycaster's filtering rules and the throw charge bounds.
 */
using System.Linq;
using CS;
using CS.CookingSchool;
using CS.GUI;
using CS.Skills;
using MelteNix.Kitchen.Interactive;
using MelteNix.Kitchen.Models;
using MelteNix.Models;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

/// <summary>
/// Each test opens the kitchen, drives input through EngineHost presses, axes and frame steps, then
/// reads the results back from the player, the KitchenInputService and the GUI singletons.
/// </summary>
public class PlayerInputTests : KitchenTest
{
    /// <summary>
    /// Records each click callback as one letter in log, so a test can assert the exact order of
    /// calls. hold sets what OnLeftHold returns. except is what CanMakeExceptionForIgnoreRaycast
    /// returns and starts true, so a Probe is hovered despite IIgnoreRaycast until a test clears
    /// it.
    /// </summary>
    private class Probe : Clickable, IIgnoreRaycast
    {
        public string log = "";
        public bool hold, except = true;
        public override void OnLeftClick() => log += "L";
        public override void OnRightClick() => log += "R";
        public override bool OnLeftHold() { log += "H"; return hold; }
        public bool CanMakeExceptionForIgnoreRaycast() => except;
    }

    /// <summary>
    /// Its OnLeftClick reports true. The hover test assigns it to a probe's hc for the last tap,
    /// and the final log then pins down what that tap reached.
    /// </summary>
    private class Handler : ClickHandler
    {
        public override bool OnLeftClick() => true;
    }

    /// <summary>
    /// Casts the service interface to its concrete type, so tests can read fields such as
    /// hoverRange, ThrowForce and hoveredRangeClickables that the interface does not expose.
    /// </summary>
    private static KitchenInputService Kis => (KitchenInputService)Game.KitchenServices.KitchenInput;

    /// <summary>
    /// Advances one frame after opening the kitchen, so the player has had an update before the
    /// test starts pressing anything.
    /// </summary>
    private static Player Play()
    {
        Player player = ShowKitchen();
        Frames(1);
        return player;
    }

    /// <summary>
    /// Builds a box on layer 8 at x 0, height 1.8 and the given z, with a cube collider of side
    /// size. Larger z means farther along the player's line of sight, so tests order targets by z:
    /// 1.2 is nearer than 1.8.
    /// </summary>
    private static T Put<T>(float z, float size = 0.2f) where T : Component
    {
        var box = new GameObject(typeof(T).Name) { layer = 8 };
        box.transform.position = new Vector3(0f, 1.8f, z);
        box.AddComponent<BoxCollider>().size = Vector3.one * size;
        return box.AddComponent<T>();
    }

    /// <summary>
    /// Overwrites the item's serialized fields from json (for example {"isAutoThrown":true}), adds
    /// a kinematic Rigidbody, then registers it with the hand spawn point so that it becomes the
    /// player's ActiveMovable.
    /// </summary>
    private static T Hold<T>(Player player, string json = "{}", float size = 0.2f) where T : Movable
    {
        var item = Put<T>(5f, size);
        JsonUtility.FromJsonOverwrite(json, item);
        item.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        player.HandSpawnPoint.RegisterMovable(item);
        return item;
    }

    /// <summary>
    /// No frame runs after the release, so the release only takes effect on whatever frame the
    /// caller runs next.
    /// </summary>
    private static void Tap(string button)
    {
        EngineHost.Press(button);
        Frames(1);
        EngineHost.Release(button);
    }

    /// <summary>
    /// Returns the distance covered in exactly one frame, which the movement tests compare against
    /// fixed per-frame speeds.
    /// </summary>
    private static float Step(Player player)
    {
        Vector3 from = player.transform.position;
        Frames(1);
        return Vector3.Distance(from, player.transform.position);
    }

    /// <summary>
    /// Starting at height 1.3, the player settles to y 1 within three frames. The step speed ramps
    /// up: an early step is shorter than one taken ten frames later, and it tops out at 0.07 per
    /// frame. Switching to the horizontal axis keeps the step at 0.07 while z still grows by 0.001
    /// to 0.01, so the forward motion carries over. Releasing both axes leaves one coasting step,
    /// and the player stops within 15 frames. A Mouse X of 10 for one frame turns the yaw to 20
    /// degrees.
    /// </summary>
    [Fact]
    public void WalkEasesCoastsSnapsAndLooks()
    {
        Player player = ShowKitchen();
        player.transform.position = new Vector3(0f, 1.3f, 0f);
        EngineHost.SetAxis("MoveVertical", 1f);
        Frames(3);
        Assert.Equal(1f, player.transform.position.y, 3);
        float slow = Step(player);
        Frames(10);
        Assert.True(slow > 0f && slow < Step(player));
        Assert.Equal(0.07f, Step(player), 4);
        EngineHost.SetAxis("MoveVertical", 0f);
        EngineHost.SetAxis("MoveHorizontal", 1f);
        float z = player.transform.position.z;
        Assert.Equal(0.07f, Step(player), 4);
        Assert.InRange(player.transform.position.z - z, 0.001f, 0.01f);
        EngineHost.SetAxis("MoveHorizontal", 0f);
        Assert.True(Step(player) > 0f);
        Frames(15);
        Assert.Equal(0f, Step(player));
        EngineHost.SetAxis("Mouse X", 10f);
        Frames(1);
        Assert.Equal(20f, player.transform.eulerAngles.y, 2);
    }

    /// <summary>
    /// Before QuickSteps is unlocked, WalkRun does nothing. The 15 frames reach full walk speed, so
    /// the run step can be compared with it: it must be exactly 1.5 times the walk step. A third
    /// tap turns running off again.
    /// </summary>
    [Fact]
    public void RunToggleNeedsQuickSteps()
    {
        Player player = Play();
        SkillSystem.TryGetPerkStatic(out QuickSteps perk);
        EngineHost.SetAxis("MoveVertical", 1f);
        Tap("WalkRun");
        Assert.False(player.IsRunning);
        perk.IsUnlock = true;
        Frames(15);
        float walk = Step(player);
        Tap("WalkRun");
        Assert.True(player.IsRunning);
        Assert.Equal(walk * 1.5f, Step(player), 4);
        Tap("WalkRun");
        Assert.False(player.IsRunning);
    }

    /// <summary>
    /// After two frames the camera point lies strictly between its two rest heights, which shows it
    /// eases rather than jumps. It settles at 0.3 while crouched and back at 0.8 after release.
    /// </summary>
    [Fact]
    public void CrouchEasesCameraDownAndBack()
    {
        Player player = Play();
        EngineHost.Press("Crouch");
        Frames(2);
        Assert.InRange(player.CameraPoint.localPosition.y, 0.31f, 0.79f);
        Frames(100);
        Assert.Equal(0.3f, player.CameraPoint.localPosition.y, 2);
        EngineHost.Release("Crouch");
        Frames(100);
        Assert.Equal(0.8f, player.CameraPoint.localPosition.y, 2);
    }

    /// <summary>
    /// The perks are initialized without QuickSteps before the kitchen opens. Since the player
    /// moves along a single axis, the accumulated Distance stat must equal the straight-line
    /// displacement to three decimals.
    /// </summary>
    [Fact]
    public void DistanceStatAddsEachMove()
    {
        SkillSystem.Initialize(Game.Configurations.Common.Perks.Where(x => !(x is QuickSteps)));
        Player player = Play();
        Vector3 start = player.transform.position;
        EngineHost.SetAxis("MoveHorizontal", 1f);
        Frames(30);
        Assert.True(PlayerStats.Me.Distance > 1f);
        Assert.Equal(Vector3.Distance(start, player.transform.position), PlayerStats.Me.Distance, 3);
    }

    /// <summary>
    /// An ordinary product stays in hand even with a short arm length. An auto-thrown one is held
    /// while armLength is 3, then leaves the hand once armLength drops to 0.5, moving forward with
    /// a positive z velocity.
    /// </summary>
    [Fact]
    public void AutoThrownItemLeavesHandPastArmLength()
    {
        Player player = Play();
        var kept = Hold<Product>(player);
        player.armLength = 0.5f;
        Frames(1);
        Assert.Same(kept, player.ActiveMovable);
        player.HandSpawnPoint.UnregisterMovable();
        player.armLength = 3f;
        var item = Hold<Product>(player, "{\"isAutoThrown\":true}");
        Frames(1);
        Assert.Same(item, player.ActiveMovable);
        player.armLength = 0.5f;
        Frames(1);
        Assert.Null(player.ActiveMovable);
        Assert.True(item.GetComponent<Rigidbody>().velocity.z > 0f);
    }

    /// <summary>
    /// The item in hand decides which Active property is set. A hover range of 0.3 drops to 0 with
    /// an empty hand, comes back as 0.3 when a Skewer is held, and drops to 0 again for a Product.
    /// A container with canContainProducts false is never reported as ActiveContainer, and this is
    /// checked without running a frame.
    /// </summary>
    [Fact]
    public void HandHoldsItemsAndBacksUpHoverRange()
    {
        Player player = Play();
        var pan = Hold<Container>(player);
        Kis.RefreshHover(0.3f);
        Frames(1);
        Assert.Same(pan, player.ActiveContainer);
        Assert.Null(player.ActiveProduct);
        player.HandSpawnPoint.UnregisterMovable();
        Frames(1);
        Assert.Null(player.ActiveMovable);
        Assert.Equal(0f, Kis.hoverRange);
        var skewer = Hold<Skewer>(player);
        Frames(1);
        Assert.Same(skewer, player.ActiveTool);
        Assert.Equal(0.3f, Kis.hoverRange);
        player.HandSpawnPoint.UnregisterMovable();
        var product = Hold<Product>(player);
        Frames(1);
        Assert.Same(product, player.ActiveProduct);
        Assert.Equal(0f, Kis.hoverRange);
        player.HandSpawnPoint.UnregisterMovable();
        Hold<Container>(player, "{\"canContainProducts\":false}");
        Assert.Null(player.ActiveContainer);
    }

    /// <summary>
    /// While the cooking school is active, moving, turning, crouching and hovering all stay off, so
    /// the player only settles to (0, 1, 0). Unlocking Clicking brings back hover but not turning.
    /// Unlocking everything restores all of them. The last step shows that locking all abilities,
    /// then unlocking and relocking RotateCamera, leaves the player still even though MoveVertical
    /// stays at 1.
    /// </summary>
    [Fact]
    public void CookingSchoolAllowsOnlyUnlockedAbilities()
    {
        Player player = Play();
        var probe = Put<Probe>(1.5f);
        CookSchoolManager.Active = true;
        EngineHost.SetAxis("MoveVertical", 1f);
        EngineHost.SetAxis("Mouse X", 1f);
        EngineHost.Press("Crouch");
        Frames(10);
        Assert.Equal(new Vector3(0f, 1f, 0f), player.transform.position);
        Assert.Equal(0.8f, player.CameraPoint.localPosition.y, 3);
        Assert.False(probe.IsHovered);
        player.UnlockAbilityForSchool(PlayerActionAbility.Clicking);
        Frames(2);
        Assert.True(probe.IsHovered);
        Assert.Equal(0f, player.transform.eulerAngles.y);
        player.UnlockAllAbilitiesForSchool();
        Frames(10);
        Assert.True(player.transform.position.z > 0f && player.transform.eulerAngles.y > 0f);
        Assert.True(player.CameraPoint.localPosition.y < 0.7f);
        player.LockAllAbilitiesForSchool();
        player.UnlockAbilityForSchool(PlayerActionAbility.RotateCamera);
        player.LockAbilityForSchool(PlayerActionAbility.RotateCamera);
        Assert.Equal(0f, Step(player));
    }

    /// <summary>
    /// The CustomOutline box sits nearer than the probe, yet the probe is the hovered clickable,
    /// and both show their outlines. The expected log LRHLH covers five taps: a plain left click, a
    /// right click, then three left clicks with AdvancedControls held, first with hold false, then
    /// hold true, then with the Handler assigned.
    /// </summary>
    [Fact]
    public void HoverOutlinesAndClicksReachTheClickable()
    {
        Play();
        var probe = Put<Probe>(1.5f);
        var outline = Put<CustomOutline>(1f);
        Frames(1);
        Assert.Same(probe, Kis.CurrentHovered);
        Assert.True(probe.OutlineShown && outline.OutlineShown);
        Tap("LeftClick");
        Tap("RightClick");
        EngineHost.Press("AdvancedControls");
        Tap("LeftClick");
        probe.hold = true;
        Tap("LeftClick");
        probe.hc = probe.gameObject.AddComponent<Handler>();
        Tap("LeftClick");
        Assert.Equal("LRHLH", probe.log);
    }

    /// <summary>
    /// Charging runs for ten frames after the first. The force rises from its 0.5 start to 0.7, so
    /// each frame adds 0.02. The bar shows (0.7 - 0.5) / (2 - 0.5) = 0.2 / 1.5. On release the item
    /// flies at 0.7 x 5 = 3.5 along z and the bar hides. The force drops back to 0.5, which the
    /// range allows to have gained one more frame's charge.
    /// </summary>
    [Fact]
    public void ThrowChargesAndReleases()
    {
        Player player = Play();
        var item = Hold<Product>(player);
        ProgressBar bar = GUIKitchen.Me.throwProgressBar;
        EngineHost.Press("Throw");
        Frames(11);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0.7f, Kis.ThrowForce, 4);
        Assert.Equal(0.2f / 1.5f, bar.FillAmount, 4);
        EngineHost.Release("Throw");
        Frames(1);
        Assert.Null(player.ActiveMovable);
        Assert.Equal(3.5f, item.GetComponent<Rigidbody>().velocity.z, 4);
        Assert.False(bar.gameObject.activeSelf);
        Assert.InRange(Kis.ThrowForce, 0.5f, 0.53f);
    }

    /// <summary>
    /// Each PickRangeUp adds 0.1 up to a cap of 0.5. Seven ups reach 0.5, and one down leaves 0.4.
    /// At 0.4 only same is listed and outlined, while other, with a different productID, is left
    /// out until ChangePickMode sets HoverAllTypes. Entering SuperhotMode clears the range and the
    /// outlines. With an empty hand, OnScroll(false) reports that it handled the scroll, and the
    /// range falls to 0.
    /// </summary>
    [Fact]
    public void RangePickingStepsWithinBoundsOverLooseParts()
    {
        Player player = Play();
        Put<ProductPart>(1.5f);
        var same = Put<ProductPart>(1.8f);
        var other = Put<ProductPart>(1.7f);
        other.stats.productID = 1;
        Put<ProductPart>(2.5f);
        Hold<Container>(player);
        Tap("PickRangeUp");
        Assert.Equal(0.1f, Kis.hoverRange, 4);
        Assert.Empty(Kis.hoveredRangeClickables);
        for (int i = 0; i < 6; i++)
            Tap("PickRangeUp");
        Tap("PickRangeDown");
        Assert.Equal(0.4f, Kis.hoverRange, 4);
        Assert.Equal(new Clickable[] { same }, Kis.hoveredRangeClickables);
        Assert.True(same.OutlineShown && !other.OutlineShown);
        Tap("ChangePickMode");
        Assert.True(Kis.HoverAllTypes);
        Assert.Equal(new Clickable[] { same, other }, Kis.hoveredRangeClickables);
        GameManager.Me.State = GameState.SuperhotMode;
        Tap("PickRangeUp");
        Assert.Equal(0f, Kis.hoverRange);
        Assert.False(same.OutlineShown || other.OutlineShown);
        player.HandSpawnPoint.UnregisterMovable();
        GameManager.Me.State = GameState.None;
        Kis.RefreshHover(0.3f);
        Frames(1);
        Assert.True(player.OnScroll(false));
        Frames(1);
        Assert.Equal(0f, Kis.hoverRange);
    }

    /// <summary>
    /// Photo mode, context control and camera locking each stop the Menu tap, one at a time, so the
    /// menu stays closed. Only once all three are cleared does the tap open it.
    /// </summary>
    [Fact]
    public void MenuOpensPauseMenuUnlessBlocked()
    {
        Play();
        GUIGenericWindow menu = GUIKitchen.Me.pauseMenu;
        PhotoModeEffects.Me.PhotoModeEnabled = true;
        Tap("Menu");
        PhotoModeEffects.Me.PhotoModeEnabled = false;
        ContextStrategyController.Me.IsUseContextControll = true;
        Tap("Menu");
        ContextStrategyController.Me.IsUseContextControll = false;
        CameraLocking.LockedOrLocking = true;
        Tap("Menu");
        Assert.False(menu.IsOpen);
        CameraLocking.LockedOrLocking = false;
        Tap("Menu");
        Assert.True(menu.IsOpen);
    }

    /// <summary>
    /// The cursor starts locked and hidden. After SetCursor(false, true) it is free and visible,
    /// and MoveVertical no longer moves the player. Setting CursorLocked brings movement back. The
    /// last two toggles show that ToggleCursorInternal switches between a free cursor and a locked
    /// one.
    /// </summary>
    [Fact]
    public void CursorLockDrivesMovement()
    {
        Player player = Play();
        Assert.True(Kis.CursorLocked && !Kis.CursorVisible);
        Kis.SetCursor(false, true);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        EngineHost.SetAxis("MoveVertical", 1f);
        Frames(5);
        Assert.Equal(0f, player.transform.position.z);
        Kis.ToggleCursorInternal();
        Assert.False(Kis.CursorLocked);
        Kis.CursorLocked = true;
        Frames(5);
        Assert.True(player.transform.position.z > 0f);
        Kis.ToggleCursorInternal();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Kis.ToggleCursorInternal();
        Assert.True(Kis.CursorLocked);
        Kis.CursorVisible = false;
        Assert.False(Cursor.visible);
    }

    /// <summary>
    /// The joystick names list has an empty first entry and then a pad. Vibration reads back as a
    /// pair: a plain vibration of 0.4 sets both values, while an impulse of (1, 0.6, 0.1) reads
    /// back as (0.6, 1). Six frames later the impulse has ended. With force feedback disabled, a
    /// vibration request leaves both motors at 0. Clearing the names turns the joystick off again
    /// within 26 frames.
    /// </summary>
    [Fact]
    public void GamepadPollingAndVibration()
    {
        Play();
        EngineHost.SetAxis("MoveVertical", 1f);
        EngineHost.Press("Crouch");
        EngineHost.SetJoystickNames("", "Pad");
        Frames(24); // the poll half a second after the last finds the pad
        Assert.True(Kis.IsJoystickEnabled);
        Assert.Equal((0f, false), (Input.GetAxisRaw("MoveVertical"), Input.GetButton("Crouch")));
        Frames(1); // the reset blanks its own frame only
        Assert.Equal((1f, true), (Input.GetAxisRaw("MoveVertical"), Input.GetButton("Crouch")));
        Kis.ForceFeedbackVibration(0.4f);
        Assert.Equal((0.4f, 0.4f), GamePad.GetVibration(PlayerIndex.One));
        Kis.ForceFeedbackImpulse(1f, 0.6f, 0.1f);
        Assert.Equal((0.6f, 1f), GamePad.GetVibration(PlayerIndex.One));
        Frames(6);
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));
        Kis.IsForceFeedbackEnabled = false;
        Kis.ForceFeedbackVibration(1f);
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));
        EngineHost.SetJoystickNames();
        Frames(26);
        Assert.False(Kis.IsJoystickEnabled);
    }

    /// <summary>
    /// The log LL shows that only the taps made after RestoreClick(true) and after EnableClick
    /// reached the probe. The taps after DisableClick and after RestoreClick(false) did not.
    /// RefreshHover does not change hoverRange at once; the 0.2 shows up one frame later, together
    /// with the outline.
    /// </summary>
    [Fact]
    public void ClickControlAndHoverRefresh()
    {
        Play();
        var probe = Put<Probe>(1.5f);
        Frames(1);
        Kis.DisableClick();
        Assert.False(probe.OutlineShown);
        Assert.Null(Kis.CurrentHovered);
        Tap("LeftClick");
        Kis.RestoreClick(true);
        Frames(1);
        Tap("LeftClick");
        Kis.RestoreClick(false);
        Tap("LeftClick");
        Kis.EnableClick();
        Frames(1);
        Tap("LeftClick");
        Assert.Equal("LL", probe.log);
        Frames(1);
        Kis.TurnOffHover();
        Frames(1);
        Assert.False(probe.OutlineShown);
        Kis.RefreshHover(0.2f);
        Assert.Equal(0f, Kis.hoverRange);
        Frames(1);
        Assert.Equal(0.2f, Kis.hoverRange);
        Assert.True(probe.OutlineShown);
    }

    /// <summary>
    /// A held container with an extra one-unit trigger collider, and a loose Container at 0.9, are
    /// both passed over for the probe at 1.2. Moved to layer 0, the EmptyClickable at 1.05 wins
    /// over the nearer plain probe. A probe is skipped when its collider is a trigger, when
    /// RaycastDisabled is set, or when except is false. A CookSchoolWall in front blocks every
    /// hover.
    /// </summary>
    [Fact]
    public void RaycasterPicksNearestSelectableClickable()
    {
        Player player = Play();
        var far = Put<Probe>(1.8f);
        var near = Put<Probe>(1.2f);
        Hold<Container>(player, "{}", 1f).gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Put<Container>(0.9f);
        Frames(1);
        Assert.Same(near, Kis.CurrentHovered);
        var plain = Put<Probe>(1f);
        var empty = Put<EmptyClickable>(1.05f);
        plain.gameObject.layer = empty.gameObject.layer = 0;
        Frames(1);
        Assert.Same(empty, Kis.CurrentHovered);
        Object.DestroyImmediate(empty.gameObject);
        Frames(1);
        Assert.Same(near, Kis.CurrentHovered);
        near.GetComponent<BoxCollider>().isTrigger = true;
        Frames(1);
        Assert.Same(far, Kis.CurrentHovered);
        near.GetComponent<BoxCollider>().isTrigger = false;
        near.RaycastDisabled = true;
        Frames(1);
        Assert.Same(far, Kis.CurrentHovered);
        near.RaycastDisabled = false;
        near.except = false;
        Frames(1);
        Assert.Same(far, Kis.CurrentHovered);
        var wall = Put<BoxCollider>(0.5f);
        wall.tag = "CookSchoolWall";
        Frames(1);
        Assert.Null(Kis.CurrentHovered);
        Object.DestroyImmediate(wall.gameObject);
        Object.DestroyImmediate(far.gameObject);
        // At 2.5 the probe is out of reach until LongRange is unlocked. Then, with a free cursor,
        // the mouse at 960, 540 finds it, while the screen corner at 0, 0 finds nothing.
        var beyond = Put<Probe>(2.5f);
        Frames(1);
        Assert.Null(Kis.CurrentHovered);
        SkillSystem.TryGetPerkStatic(out LongRange perk);
        perk.IsUnlock = true;
        Kis.SetCursor(false, true);
        EngineHost.SetMousePosition(new Vector3(960f, 540f, 0f));
        Frames(1);
        Assert.Same(beyond, Kis.CurrentHovered);
        EngineHost.SetMousePosition(Vector3.zero);
        Frames(1);
        Assert.Null(Kis.CurrentHovered);
    }

    /// <summary>
    /// An empty hand, or a Stand lock, keeps the throw bar hidden. Twenty frames of 0.01 seconds
    /// raise the force from 0.5 to 0.7, which is 1 per second. A long hold stops at the cap of 2
    /// with the bar full, and the release speed is then 2 x 5 = 10.
    /// </summary>
    [Fact]
    public void ThrowChargeStaysWithinBounds()
    {
        Player player = Play();
        ProgressBar bar = GUIKitchen.Me.throwProgressBar;
        Tap("Throw");
        Assert.False(bar.gameObject.activeSelf);
        var item = Hold<Product>(player);
        Stand.LockedStand.locking = true;
        Tap("Throw");
        Assert.False(bar.gameObject.activeSelf);
        Stand.LockedStand.locking = false;
        EngineHost.Press("Throw");
        Frames(1);
        Assert.Equal(0.5f, Kis.ThrowForce);
        for (int i = 0; i < 20; i++)
            EngineHost.Frame(0.01f);
        Assert.Equal(0.7f, Kis.ThrowForce, 4);
        Frames(100);
        Assert.Equal(2f, Kis.ThrowForce);
        Assert.Equal(1f, bar.FillAmount);
        EngineHost.Release("Throw");
        Frames(1);
        Assert.Equal(10f, item.GetComponent<Rigidbody>().velocity.magnitude, 4);
    }
}

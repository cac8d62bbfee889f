/*
 * Turns mouse, keyboard and gamepad input into kitchen interactions: hovering and clicking objects
 * under the cursor, range picking, charged throws, quicksave and the pause menu, plus cursor
 * locking and gamepad vibration. Initialize builds the raycaster, starts gamepad polling and
 * copies hover and throw settings once configurations are ready. When the kitchen scene is shown,
 * a new KitchenInputServiceUpdater object is handed Update, and destroying that object on leaving
 * stops all per-frame handling. Each Update either continues a throw in progress or refreshes
 * hover from one raycast, passes clicks to the hovered object, then checks the remaining buttons.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CS;
using CS.Common;
using CS.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

public class KitchenInputService : IKitchenInputService, IKitchenService, Initialization.IInitializable
{
    public const string IgnoreTag = "IgnoreByKitchenInput";

    /// <summary>
    /// Cleared by DisableClick; while false, Update stops before hover, clicks and other input.
    /// </summary>
    bool clickEnabled = true;

    /// <summary>
    /// Charge of the current throw, raised each Update while throwing and reset to throwForceMin
    /// once the hand is empty.
    /// </summary>
    float throwForce = 0.5f;
    
    public float mouseSensitivity { get; set; } = 1f;
    
    /// <summary>
    /// The cursor is locked only when both lock flags are set and shown when either visibility flag
    /// is set; see RefreshCursorLocked.
    /// </summary>
    bool internalCursorLocked = true;
    bool externalCursorLocked = true;

    public float maxHoverRange { get; set; } = 0.5f;

    public float hoverRangeStep { get; set; } = 0.1f;

    public List<Clickable> hoveredRangeClickables { get; set; } = new List<Clickable>();

    public Clickable hoveredClickable { get; set; }
    public Clickable lastHoveredClickable { get; set; }

    public Clickable hoveredCustomOutlineClickable { get; set; }
    public Clickable lastHoveredCustomOutlineClickable;

    public Vector3 hoveredHitPoint { get; private set; }
    public Vector3 hoveredCustomOutlineHitPoint { get; private set; }

    public bool IsLocked { get; set; }

    public Clickable CurrentHovered => hoveredClickable;
    public Clickable LastHovered => lastHoveredClickable;

    public bool IsForceFeedbackEnabled { get; set; }

    public bool HoverIsLocked { get; set; }

    public bool PlayerMovementEnabled { get; set; }

    public bool TimeSkipping { get; set; }

    /// <summary>
    /// The getter reads Unity's real lock state, not the flags, and the setter overwrites both
    /// flags, discarding any earlier ToggleCursorInternal.
    /// </summary>
    public bool CursorLocked
    {
        get => Cursor.lockState == CursorLockMode.Locked;
        set
        {
            externalCursorLocked = value;
            internalCursorLocked = value;
            RefreshCursorLocked();
        }
    }

    public bool CursorVisible
    {
        get => Cursor.visible;
        set
        {
            externalCursorVisible = value;
            internalCursorVisible = value;
            RefreshCursorLocked();
        }
    }

    public bool IsJoystickEnabled { get; private set; } = false;

    Coroutine updateJoystickCoroutine = null;

    bool internalCursorVisible;
    bool externalCursorVisible;

    /// <summary>
    /// False after any frame in which input was blocked, so the first unblocked frame is skipped
    /// whole and a button press in it never reaches the hovered object.
    /// </summary>
    bool lastActive;

    bool hoverAllTypes = false;
    public float hoverRange { get; set; } = 0f;
    public bool HoverAllTypes
    {
        get => hoverAllTypes;

        // Hides the outlines of the range clickables, then redraws hover at the current
        // hoverRange; RefreshHover also empties the list.
        private set
        {
            hoverAllTypes = value;
            foreach (Clickable c in hoveredRangeClickables)
            {
                c.ShowOutline(false, false);
            }

            RefreshHover(hoverRange);
        }
    }

    /// <summary>
    /// When a stand is locked, its locking flag alone decides; the expression in parentheses
    /// applies only when no stand is locked.
    /// </summary>
    public bool ClickLocked => Stand.LockedStand?.locking ?? (Stand.LockedStand is IInputLocking || GUIGenericWindow.AnyWindowActive || CameraLocking.BlockClick);

    KitchenInputServiceUpdater ServiceUpdater { get; set; }
    KitchenInputServiceRaycaster raycaster;
    ForceFeedback forceFeedback;

    public bool Initialized { get; private set; } = false;

    /// <summary>
    /// initialized runs once, and only after Game.Configurations is ready; until then Initialized
    /// is false and the throw minimum, maximum and add speed stay zero, though gamepad polling and
    /// the raycaster already exist.
    /// </summary>
    public void Initialize(System.Action initialized)
    {
        raycaster = new KitchenInputServiceRaycaster(IsInPlayerHand);
        updateJoystickCoroutine = Game.Coroutines.StartCoroutine(SetupJoystickLibrary());
        IsForceFeedbackEnabled = CS.Settings.INI.GlobalConfig.GetBool("pad", "vibration", false);
        Application.focusChanged += OnApplicationFocus;
        Game.Coroutines.StartWaitForPredicate(() => Game.Configurations.Initialized, () =>
        {
            raycaster.ClickableLayer = Game.Configurations.Common.KitchenInput.ClickableLayer;
            maxHoverRange = Game.Configurations.Common.KitchenInput.MaxHoverRange;
            hoverRangeStep = Game.Configurations.Common.KitchenInput.HoverRangeStep;
            throwForceAddSpeed = Game.Configurations.Common.KitchenInput.ThrowForceAddSpeed;
            throwForceMin = Game.Configurations.Common.KitchenInput.ThrowForceMin;
            throwForceMax = Game.Configurations.Common.KitchenInput.ThrowForceMax;
            Initialized = true;
            initialized?.Invoke();
        });
    }
    
    /// <summary>
    /// Stops the gamepad polling and the focus handling; the per-frame updater object is destroyed
    /// in HandleLeavingKitchenGame.
    /// </summary>
    public void Deinitialize()
    {
        Game.Coroutines.StopAndClearCoroutine(ref updateJoystickCoroutine);
        Application.focusChanged -= OnApplicationFocus;

        Initialized = false;
    }

    public void HandleLeavingKitchenGame()
    {
        if (ServiceUpdater != null) MonoBehaviour.DestroyImmediate(ServiceUpdater.gameObject);
        PhotoCamera = null;
    }

    public void HandleKitchenSceneLoaded()
    {
        PhotoCamera = Object.FindObjectOfType<PhotoModeCamera>();
    }

    /// <summary>
    /// Update runs only through this updater, so no hover, click or throw handling happens before
    /// the scene is shown.
    /// </summary>
    public void HandleKitchenSceneShown()
    {
        var serviceUpdaterObject = new GameObject("KitchenInputServiceUpdater");
        ServiceUpdater = serviceUpdaterObject.AddComponent<KitchenInputServiceUpdater>();
        ServiceUpdater.Initialize(Update);
    }

    /// <summary>
    /// All four vibration calls do nothing while IsForceFeedbackEnabled is false, and the
    /// ForceFeedback instance is created on first use.
    /// </summary>
    public void ForceFeedbackVibration(float force)
    {
        if (!IsForceFeedbackEnabled)
            return;

        GetForceFeedback().Vibration(force);
    }

    public void ForceFeedbackVibration(float forceH, float forceL)
    {
        if (!IsForceFeedbackEnabled)
            return;

        GetForceFeedback().Vibration(forceH, forceL);
    }

    public void ForceFeedbackImpulse(float force, float time)
    {
        if (!IsForceFeedbackEnabled)
            return;

        GetForceFeedback().Impulse(force, time);
    }

    public void ForceFeedbackImpulse(float forceH, float forceL, float time)
    {
        if (!IsForceFeedbackEnabled)
            return;

        GetForceFeedback().Impulse(forceH, forceL, time);
    }

    private ForceFeedback GetForceFeedback()
    {
        if (forceFeedback != null)
            return forceFeedback;

        return forceFeedback = new ForceFeedback();
    }

    /// <summary>
    /// Polls joystick names every half second of real time, unaffected by Time.timeScale. Empty
    /// names are skipped; a name not seen before sets the gamepad flag, resets input axes and
    /// replaces the known list with the current non-empty names, so known A followed by A, B makes
    /// B new and the list becomes A, B.
    /// </summary>
    IEnumerator SetupJoystickLibrary()
    {
        List<string> prevJoystickNames = new List<string>();

        WaitForSecondsRealtime waitInstruction = new WaitForSecondsRealtime(0.5f);

        while (true)
        {
            var names = Input.GetJoystickNames();
            
            // When all previously seen gamepads are gone, axes are reset and the flag is cleared;
            // continue skips the wait, and the next pass finds the known list empty, so this
            // branch does not repeat.
            if (prevJoystickNames.Count > 0 && names.Length == 0)
            {
                Input.ResetInputAxes();
                prevJoystickNames.Clear();
                IsJoystickEnabled = false;
                continue;
            }

            for (int i = 0; i < names.Length; i++)
            {
                var name = names[i];
                
                if (string.IsNullOrEmpty(name))
                    continue;

                if (!prevJoystickNames.Contains(name))
                {
                    IsJoystickEnabled = true;
                    Input.ResetInputAxes();
                    prevJoystickNames.Clear();
                    prevJoystickNames.AddRange(names.Where(x => !string.IsNullOrEmpty(x)));
                }
            }
            
            yield return waitInstruction;
        }
    }
    
    /// <summary>
    /// Unhovers both current targets and nulls them, so no outline stays on screen while clicking
    /// is off.
    /// </summary>
    public void DisableClick()
    {
        clickEnabled = false;
        if (hoveredClickable != null)
        {
            hoveredClickable.OnHover(false, true, true);
            hoveredClickable = null;
        }
        if (hoveredCustomOutlineClickable != null)
        {
            hoveredCustomOutlineClickable.OnHover(false, true, true);
            hoveredCustomOutlineClickable = null;
        }
    }

    public void EnableClick()
    {
        clickEnabled = true;
    }

    public void RestoreClick(bool value)
    {
        clickEnabled = value;
    }

    /// <summary>
    /// Also ties player movement to the lock: locked externally but toggled off internally leaves
    /// the cursor free and movement disabled.
    /// </summary>
    void RefreshCursorLocked()
    {
        Cursor.lockState = (externalCursorLocked && internalCursorLocked) ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = externalCursorVisible || internalCursorVisible;
        PlayerMovementEnabled = externalCursorLocked && internalCursorLocked;
    }

    public void SetCursor(bool locked, bool visible)
    {
        externalCursorLocked = locked;
        externalCursorVisible = visible;
        internalCursorLocked = locked;
        internalCursorVisible = visible;
        RefreshCursorLocked();
    }

    /// <summary>
    /// Flips only the internal flags, so toggling twice restores the previous state, and while the
    /// external flag is unlocked a toggle cannot lock the cursor.
    /// </summary>
    public void ToggleCursorInternal()
    {
        internalCursorLocked = !internalCursorLocked;
        internalCursorVisible = !internalCursorVisible;
        RefreshCursorLocked();
    }

    /// <summary>
    /// Order matters: an active throw skips hover and clicks entirely, and Shift is read before the
    /// block check so it stays current on blocked frames.
    /// </summary>
    void Update()
    {
        if (IsLocked)
            return;
        if ((PhotoCamera != null) && PhotoCamera.CameraEnabled)
            return;

        if (throwDown)
        {
            UpdateThrowing();
            return;
        }

        Shift = Game.Input.AdvancedControls.GetButton(false);

        if (!clickEnabled || GUIGenericWindow.AnyWindowActive || (EventSystem.current?.IsPointerOverGameObject() ?? false))
        {
            lastActive = false;
            return;
        }

        if (!lastActive)
        {
            lastActive = true;
            return;
        }

        RefreshHoveredClickables();

        HandleClickHoveredObject();
        
        CheckInput();
    }

    /// <summary>
    /// One raycast gives both the main target and the custom-outline target; each hover redraw runs
    /// only when its target changed since the last frame.
    /// </summary>
    void RefreshHoveredClickables()
    {
        lastHoveredClickable = this.hoveredClickable;
        lastHoveredCustomOutlineClickable = this.hoveredCustomOutlineClickable;
        KitchenInputRaycasterResult result = Raycast(RaycastRange(), out KitchenInputRaycasterResult customClickableHit);
        hoveredClickable = result.clickable;
        hoveredHitPoint = result.hitPoint;
        if (hoveredClickable != lastHoveredClickable)
            RefreshHover();
        hoveredCustomOutlineClickable = customClickableHit.clickable;
        hoveredCustomOutlineHitPoint = customClickableHit.hitPoint;
        if (hoveredCustomOutlineClickable != lastHoveredCustomOutlineClickable)
            RefreshCustomHover();
    }

    /// <summary>
    /// Left click wins over right click in the same frame. The hovered object's hc handler is tried
    /// first and a true result skips the clickable's own handler; with Shift held the hold action
    /// is tried, with the click as fallback when it returns false.
    /// </summary>
    void HandleClickHoveredObject()
    {
        if (ClickLocked)
            return;
        if (hoveredClickable == null)
            return;
        if (Stand.LockedStand is SliceContainer)
            return;
        if(Game.Input.LeftClick.GetButtonDown(false))
        {
            BeforeClick();

            if(hoveredClickable.hc == null || !hoveredClickable.hc.OnLeftClick())
            {
                if (Shift)
                {
                    if(!hoveredClickable.OnLeftHold())
                        hoveredClickable.OnLeftClick();
                }
                else
                {
                    hoveredClickable.OnLeftClick();
                }
            }

            AfterClick();
        }
        else if(Game.Input.RightClick.GetButtonDown(false))
        {
            BeforeClick();

            if(hoveredClickable.hc == null || !hoveredClickable.hc.OnRightClick())
            {
                if (Shift)
                {
                    if(!hoveredClickable.OnRightHold())
                        hoveredClickable.OnRightClick();
                }
                else
                {
                    hoveredClickable.OnRightClick();
                }
            }

            AfterClick();
        }
    }

    void BeforeClick()
    {
        hoveredClickable.OnHover(false, true, true);
        if (hoveredCustomOutlineClickable != null)
            hoveredCustomOutlineClickable.OnHover(false, true, true);
    }

    /// <summary>
    /// Nulling the targets makes the next refresh see a change from null, so RefreshHover runs
    /// again and the outline returns if the cursor is still on the object.
    /// </summary>
    void AfterClick()
    {
        hoveredClickable = null;
        hoveredCustomOutlineClickable = null;
    }
    #region Throwing
    float throwForceAddSpeed;

    float throwForceMin;
    
    float throwForceMax;

    public bool throwDown { get; set; }

    public bool Shift { get; private set; }

    /// <summary>
    /// Runs each Update while throwDown is set. Releasing Throw while something is held throws it,
    /// at once or, with unscaled time, on the next frame; once the hand is empty, throw mode ends,
    /// the charge returns to the minimum and the bar is hidden.
    /// </summary>
    private void UpdateThrowing()
    {
        if (Player.Me.ActiveMovable != null)
        {
            if (!Game.Input.Throw.GetButton(true, "tut_throw"))
            {
                if (Player.Me.UseUnscaledDeltaTime)
                {
                    var toThrow = Player.Me.ActiveMovable;
                    Player.Me.MainSpawnPoint.UnregisterMovable();
                    // Copied to a local so the throw queued for next frame uses the charge reached
                    // now, not a later value of the field.
                    var forceMod = throwForce;
                    Game.Coroutines.StartWaitForNextFrame(() => ActionsManager.Me.Throw(toThrow, Camera.main.transform.forward, true, forceMod));
                }
                else
                {
                    ActionsManager.Me.Throw(Player.Me.ActiveMovable);
                }
            }
        }

        if (Player.Me.ActiveMovable == null)
        {
            throwDown = false;
            throwForce = throwForceMin;
            GUIKitchen.Me.throwProgressBar.gameObject.SetActive(false);
            return;
        }
        
        // Each call adds the frame's time times the add speed, clamped: with add speed 1, minimum
        // 0.5 and maximum 2, the charge rises 1 per second and tops out after 1.5 seconds.
        throwForce += (Player.Me.UseUnscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime)*throwForceAddSpeed;
        throwForce = Mathf.Clamp(throwForce, throwForceMin, throwForceMax);
        GUIKitchen.Me.throwProgressBar.Fill(throwForceMin, throwForceMax, ThrowForce);
    }

    public float ThrowForce => throwForce;

    #endregion
    
    public PhotoModeCamera PhotoCamera { get; private set; }

    /// <summary>
    /// Base reach is 2, scaled by the long-range perk when unlocked, so a multiplier of 1.5 gives
    /// 3; HoverIsLocked forces 0 regardless of the perk.
    /// </summary>
    private float RaycastRange()
    {
        float range = 2f;
        LongRange longRangePerk;
        if (SkillSystem.TryGetPerkStatic(out longRangePerk) && longRangePerk.IsUnlock)
            range *= PerksConstants.Me.LongRangeMultiplier;
        if (HoverIsLocked)
            range = 0;
        return range;
    }

    /// <summary>
    /// Only regaining focus acts: an open window gets a free, visible cursor, and otherwise during
    /// a game the cursor is locked and hidden.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (GUIGenericWindow.AnyWindowActive)
            {
                SetCursor(false, true);
                return;
            }
            
            if (GameManager.DuringGame)
                SetCursor(true, false);
        }
    }

    void CheckInput()
    {
        // Range picking and starting a throw need a locked stand that is not locking; quicksave
        // and pause are checked in every case.
        if (Stand.LockedStand != null && !Stand.LockedStand.locking)
        {
            if (Player.Me.ActiveContainer != null || Player.Me.ActiveMovable is Skewer)
            {
                if (hoveredClickable is IRangeMultiSelectable rangeMultiSelectable && rangeMultiSelectable.CanRangeMultiSelectStateWise() &&
                    rangeMultiSelectable.CanRangeMultiSelectTypeWise())
                {
                    // OnScroll comes first in the condition, so the clickable is asked every frame
                    // these checks pass, and the player scrolls only when it declines and the
                    // button is pressed.
                    if (
                        !hoveredClickable.OnScroll(false) &&
                        Game.Input.PickRangeUp.GetButtonDown(true, "tut_Pick_Range_Up"))
                    {
                        Player.Me.OnScroll(false);
                    }
                    
                    if (
                        !hoveredClickable.OnScroll(true) &&
                        Game.Input.PickRangeDown.GetButtonDown(true, "tut_Pick_Range_Down"))
                    {
                        Player.Me.OnScroll(true);
                    }

                    if (!(hoveredClickable is Baking.Cake) && Game.Input.ChangePickMode.GetButtonDown(true, "tut_changepickmode"))
                    {
                        HoverAllTypes = !HoverAllTypes;
                    }
                }
            }

            if (Player.Me.HasAbilityForSchool(PlayerActionAbility.Throw) && Player.Me.ActiveMovable != null)
            {
                if (Game.Input.Throw.GetButtonDown(true, "tut_throw"))
                {
                    GUIKitchen.Me.throwProgressBar.gameObject.SetActive(true);
                    throwDown = true;
                }
            }
        }

        if (Game.Input.Quicksave.GetButtonDown(false))
        {
            Game.SaveLoadManager.QuickSave();
        }
        TryOpenPauseMenu();
    }

    /// <summary>
    /// The pause menu opens only when no photo mode, open window, context control or camera lock is
    /// active.
    /// </summary>
    public void TryOpenPauseMenu()
    {
        if (Game.Input.Menu.GetButtonDown(false) && PhotoModeEffects.Me.PhotoModeEnabled == false
            && GUIGenericWindow.AnyWindowActive == false && ContextStrategyController.Me.IsUseContextControll == false 
            && CameraLocking.LockedOrLocking == false)
        {
            GUIKitchen.Me.pauseMenu.OpenWindow();
        }
    }

    /// <summary>
    /// Unlike RefreshHover, this swaps the outline at once rather than at the end of the frame.
    /// </summary>
    public void RefreshCustomHover()
    {
        hoveredRangeClickables.Clear();
        if (LanleTix.Extensions.IsNot<SliceContainer>(Stand.LockedStand))
        {
            if ((PhotoModeEffects.Me == null || !PhotoModeEffects.Me.PhotoModeEnabled))
            {
                if (lastHoveredCustomOutlineClickable != null)
                    lastHoveredCustomOutlineClickable.OnHover(false, false);
                if (hoveredCustomOutlineClickable != null && hoveredCustomOutlineClickable.gameObject != null)
                    hoveredCustomOutlineClickable.OnHover(true, false);
            }
        }
    }

    /// <summary>
    /// The old outline goes off now, but the new one and any non-negative newHoverRange are applied
    /// at the end of the frame, and -1 keeps the current range. The delayed action reads
    /// hoveredClickable when it runs, not when it was scheduled.
    /// </summary>
    public void RefreshHover(float newHoverRange = -1f)
    {
        hoveredRangeClickables.Clear();
        if (LanleTix.Extensions.IsNot<SliceContainer>(Stand.LockedStand) && !PhotoModeEffects.Me.PhotoModeEnabled)
        {
            if (lastHoveredClickable != null)
                lastHoveredClickable.OnHover(false, false);
            Game.Coroutines.StartWaitForEndOfFrame(() =>
            {
                if (newHoverRange >= 0f)
                    hoverRange = newHoverRange;
                if (hoveredClickable != null && hoveredClickable.gameObject != null)
                    hoveredClickable.OnHover(true, false);
            });
        }
    }

    /// <summary>
    /// Returns default, a null clickable at the zero point, when raycasting is blocked; otherwise
    /// passes the real cursor lock state to the raycaster.
    /// </summary>
    KitchenInputRaycasterResult Raycast(float raycastRange, out KitchenInputRaycasterResult customClickableHit)
    {
        if (!CanRaycast())
        {
            customClickableHit = default;
            return default;
        }
        
        return raycaster.Raycast(CursorLocked, raycastRange, out customClickableHit, lookAtCustomOutlineClickable: true);
    }

    public Clickable Raycast(out Vector3 hitPoint, float raycastRange)
    {
        if (!CanRaycast())
        {
            hitPoint = Vector3.zero;
            return null;
        }
        
        return raycaster.Raycast(CursorLocked, raycastRange, out hitPoint);
    }

    /// <summary>
    /// Raycasting is blocked by photo mode, a checkout tablet that is not idle, a paused game or a
    /// player without the clicking ability.
    /// </summary>
    private static bool CanRaycast()
    {
        return (PhotoModeEffects.Me == null || !PhotoModeEffects.Me.PhotoModeEnabled) &&
               !(CheckoutStandTablet.Idle == false || GameManager.Paused) &&
               Player.Me.HasAbilityForSchool(PlayerActionAbility.Clicking);
    }

    /// <summary>
    /// True for the held movable itself, or for a Container whose chain of ContainsTriggerContainer
    /// links reaches it; a non-container counts only when held directly. The raycaster is built
    /// with this check.
    /// </summary>
    public bool IsInPlayerHand(IMovable movable)
    {
        return !LanleTix.Extensions.IsNull(movable) && IsInPlayerHandRecursive(movable);
    }

    private bool IsInPlayerHandRecursive(IMovable movable)
    {
        if (Player.Me.ActiveMovable == movable)
            return true;
        return movable is Container && movable.PhysicsController.ContainsTriggerContainer != null
                                  && IsInPlayerHandRecursive(movable.PhysicsController.ContainsTriggerContainer);
    }

    /// <summary>
    /// Turns off outlines for the current and last hovered objects but leaves both fields set.
    /// </summary>
    public void TurnOffHover()
    {
        if (CurrentHovered != null)
            CurrentHovered.OnHover(false, false);
        if (LastHovered != null)
            LastHovered.OnHover(false, false);
    }
}

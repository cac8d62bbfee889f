/*
 * Drives the first-person player as a locked stand. Update handles auto throw, the run toggle,
 * distance stats and crouch input. FixedUpdate turns raw axes into an eased speed, moves the
 * CharacterController with inertia and ground snapping, and turns the camera. Held items are read
 * from the hand spawn point, and scrolling sets the hover range used for picking. In cooking
 * school mode each move and look ability must first be unlocked in a list. AwakeInitialize must
 * run first, because it sets the static instance, the locked stand and the controller that later
 * methods use.
 */
using UnityEngine;
using System;
using CS.GUI;
using MelteNix.Kitchen.Models;
using MelteNix.Kitchen.Interactive;
using MelteNix.Models;
using WIUtils;
using System.Collections.Generic;
using CS.CookingSchool;
using CS.Skills;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(AudioSource))]
public class Player : WorkStand
{
    public float WalkSpeed
    {
        get { return m_WalkSpeed; }
        set { m_WalkSpeed = value; }
    }

    [Header("Player")]
    public float normalStandHeight;
    public float crouchingHeight;
    private bool m_IsCrouching;

    [Range(0, 1)]
    public float walkZeroAcc = 0;
    public float walkNAcc;
    public float currentWalkAcc;

    [Range(0, 1)]
    public float innertiaFactor = 0.2f;
    /// <summary>
    /// Base walk speed; it also caps the move vector at 2.5 × m_WalkSpeed × 0.001, which is 2.5 for
    /// the default 1000.
    /// </summary>
    [SerializeField]
    private float m_WalkSpeed = 1000;

    public float crouchVel = 0.065f;

    public float CurrentSpeed { get; private set; }

    public bool IsRunning { get; private set; }

    [SerializeField]
    public MouseLook m_MouseLook;

    private Camera m_Camera;
    public static Player Me;
    private Vector2 m_Input;
    public Vector3 m_MoveDir;
    private Vector3 m_lastMoveDir;
    public CharacterController m_CharacterController;
    private CollisionFlags m_CollisionFlags;

    public float walkAcc;

    public AnimationCurve accCurve;
    public AnimationCurve naccCurve;

    public LayerMask ignoredOnMove;
    public Transform rightHand;
    public CameraShaking cameraShaking;

    public bool UseUnscaledDeltaTime = false;

    public Transform playerDefaultPosition;

    public bool Smooth
    {
        get
        {
            return m_MouseLook.smooth;
        }
        set
        {
            m_MouseLook.smooth = value;
        }
    }

    public bool CrouchAllowed { get; set; } = true;

    public float armLength = 3;

    /// <summary>
    /// Read straight from the hand spawn point; setting it also switches the outline manager's mode
    /// before the base stand stores it.
    /// </summary>
    public override IMovable ActiveMovable
    {
        get
        {
            return MainSpawnPoint.spawn;
        }
        set
        {
            CustomOutlineManager.Me.SetCurrentMode(value);
            base.ActiveMovable = value;
        }
    }
    public override Product ActiveProduct
    {
        get
        {
            return MainSpawnPoint.spawn as Product;
        }
        set
        {
            base.ActiveProduct = value;
        }
    }
    public override Container ActiveContainer
    {
        get
        {
            // Only a held container that can hold products counts; any other container yields
            // null.
            Container c = MainSpawnPoint.spawn as Container;
            if (c != null && c.CanContainProducts)
            {
                return c;
            }
            return null;
        }
        set
        {
            base.ActiveContainer = value;
        }
    }

    public override Tool ActiveTool
    {
        get
        {
            return MainSpawnPoint.spawn as Tool;
        }
        set
        {
            base.ActiveTool = value;
        }
    }

    public PlayerHandSpawnPoint HandSpawnPoint
    {
        get
        {
            // Hard cast, so a main spawn point of any other type throws here.
            return (PlayerHandSpawnPoint)MainSpawnPoint;
        }
    }

    List<PlayerActionAbility> specificAbilities = new List<PlayerActionAbility>();

    public bool IsMoving
    {
        get
        {
            return m_CharacterController.velocity.magnitude > 0;
        }
    }

    public Quaternion LookRotation
    {
        get
        {
            return Quaternion.LookRotation(transform.forward, Vector3.up);
        }
    }

    public Quaternion InverseLookRotation
    {
        get
        {
            // Same facing as LookRotation, but with the up axis pointing down, which gives an
            // upside-down orientation.
            return Quaternion.LookRotation(transform.forward, Vector3.down);
        }
    }

    public void AwakeInitialize()
    {
        Me = this;
        // Claims the locked stand so IsInputUnlocked can pass; seeding lastPos keeps the first
        // distance stat from jumping.
        Stand.LockedStand = this;
        m_CharacterController = GetComponent<CharacterController>();
        lastPos = transform.position;
    }

    public void StartInitialize()
    {
        m_Camera = FpsCamera.Me.normalCamera;
        // Needs FpsCamera to be ready; Start calls this before base.Start.
        m_MouseLook.Init(transform, m_Camera.transform);

        if (HandSpawnPoint != null)
        {
            HandSpawnPoint.OnChangePlayerHandMovable += OnChangePlayerHandMovable;
        }
    }

    float hoverRangeBackup;

    private void OnChangePlayerHandMovable(IMovable movable, bool unregister)
    {
        // Only containers and skewers change the hover range. When unregister is true, the current
        // range is backed up and collapsed to zero; otherwise the backup is restored.
        if (movable is Container || movable is Skewer)
        {
            if (unregister)
            {
                hoverRangeBackup = Game.KitchenServices.KitchenInput.hoverRange;
                Game.KitchenServices.KitchenInput.RefreshHover(0);
            }
            else
            {
                Game.KitchenServices.KitchenInput.RefreshHover(hoverRangeBackup);
            }
        }
    }

    public override void Awake()
    {
        base.Awake();
        AwakeInitialize();
    }

    public override void Start()
    {
        StartInitialize();
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        var pos = transform.position;
        // An item that is thrown automatically is thrown once it drifts farther than armLength
        // from the player, e.g. 3.1 units with the default 3.
        if (ActiveMovable != null
            && Vector3.Distance(pos, ActiveMovable.gameObject.transform.position) > armLength
            && ActiveMovable.IsAutoThrown)
        {
            ActionsManager.Me.Throw(ActiveMovable);
        }

        if (QuickStepsPerk && QuickStepsPerk.IsUnlock
            && QuickStepsPerk.CanUsePerk()
            && !GUIGenericWindow.AnyWindowActive
            && Stand.LockedStand == this
            && !Stand.LockedStand.locking
            && Game.Input.WalkRun.GetButtonDown(true, "tut_run")
            && !CameraLocking.BlockClick)
        {
            // The run key toggles running instead of being held. It works only with the perk
            // unlocked and usable, and with no window or lock in the way.
            IsRunning = !IsRunning;
        }


        // Adds the distance moved since the previous frame to the player stats.
        PlayerStats.Me.ChangeDistance(Vector3.Distance(lastPos, pos));

        this.lastPos = pos;

        // Read each frame and used by UpdateCameraHeight in the next fixed step.
        m_IsCrouching = Game.Input.Crouch.GetButton();

        // With unscaled time the camera turns here every frame; otherwise FixedUpdate turns it, so
        // the look never runs twice.
        if (UseUnscaledDeltaTime && HasAbilityForSchool(PlayerActionAbility.RotateCamera) && IsInputUnlocked())
        {
            m_MouseLook.LookRotation(transform, Camera.main.transform);
        }
    }

    public void ClearIsRunning()
    {
        IsRunning = false;
    }

    QuickSteps quickStepsPerk;
    /// <summary>
    /// Looked up lazily; while the perk is not found, the lookup repeats on every access.
    /// </summary>
    QuickSteps QuickStepsPerk
    {
        get
        {
            if (quickStepsPerk == null)
            {
                SkillSystem.TryGetPerkStatic(out quickStepsPerk);
            }
            return quickStepsPerk;
        }
    }


    public override bool OnScroll(bool next)
    {
        var range = Game.KitchenServices.KitchenInput.CurrentHovered as IRangeMultiSelectable;
        // Without a held container or skewer, scrolling works only over something that can be
        // range multi-selected; returning false leaves the scroll unhandled.
        if (this.ActiveContainer == null && this.ActiveMovable.IsNot<Skewer>())
        {
            if (range == null || !range.CanRangeMultiSelectStateWise(null)) return false;
        }

        var hoverRange = Game.KitchenServices.KitchenInput.hoverRange;
        var maxHoverRange = Game.KitchenServices.KitchenInput.maxHoverRange;
        var hoverRangeStep = Game.KitchenServices.KitchenInput.hoverRangeStep;

        // Next shortens the range and previous lengthens it, e.g. 1.0 with a step of 0.25 becomes
        // 0.75, clamped between 0 and maxHoverRange.
        hoverRange += next ? -hoverRangeStep : hoverRangeStep;

        hoverRange = Mathf.Clamp(hoverRange, 0, maxHoverRange);

        // An empty hand or superhot mode pins the range at zero.
        if (ActiveMovable.IsNull() || GameManager.Me.GameStateHasFlag(GameState.SuperhotMode))
        {
            hoverRange = 0;
        }

        Game.KitchenServices.KitchenInput.RefreshHover(hoverRange);

        return true;
    }

    private void FixedUpdate()
    {
        if (!AchievementsManager.Me.isRunning && currentWalkAcc != 0)
        {
            AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.Run, null);
        }

        // Runs before the input check, so the camera keeps easing to standing or crouching height
        // even while movement is locked.
        UpdateCameraHeight();
        if (!IsInputUnlocked())
        {
            return;
        }
        Transform playerTransform = transform;
        float speed; float curveEvaluate;
        GetInput(out speed, out curveEvaluate);

        if (QuickStepsPerk && QuickStepsPerk.IsUnlock)
        {
            // The perk raises base speed whenever it is unlocked; running multiplies the move
            // again.
            speed *= PerksConstants.Me.QuickStepsMultiplier;
        }

        CurrentSpeed = speed;

        Vector3 forward = playerTransform.forward * m_Input.y + playerTransform.right * m_Input.x;

        RaycastHit hitInfo;
        if (Physics.SphereCast(playerTransform.position, m_CharacterController.radius, Vector3.down, out hitInfo,
                               m_CharacterController.height / 2f, ignoredOnMove, QueryTriggerInteraction.Ignore))
        {
            // When ground is found, the direction follows the slope and is normalized, so input
            // length no longer scales it and speed carries that instead.
            forward = Vector3.ProjectOnPlane(forward, hitInfo.normal).normalized;
        }

        var dt = UseUnscaledDeltaTime ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime;

        if (HasAbilityForSchool(PlayerActionAbility.Walk))
        {
            // For example, speed 20 (1000 × 0.02 × 1) at full acceleration gives 1 × 20 × 0.005 /
            // 0.02 = 5, which the clamp below cuts to 2.5.
            var rMag = (curveEvaluate * speed * 0.005f / dt);
            m_MoveDir.x = forward.x * rMag;
            m_MoveDir.z = forward.z * rMag;

            m_MoveDir = Vector3.ClampMagnitude(m_MoveDir, 2.5f * m_WalkSpeed * 0.001f);
        }
        else
        {
            m_MoveDir = Vector3.zero;
        }

        // Joystick movement uses m_MoveDir directly and skips the inertia blending below.
        if (Game.KitchenServices.KitchenInput.IsJoystickEnabled)
        {
            if (IsRunning)
            {
                m_CollisionFlags = m_CharacterController.Move(m_MoveDir * (dt * PerksConstants.Me.QuickStepsMultiplier));
            }
            else
            {
                m_CollisionFlags = m_CharacterController.Move(m_MoveDir * dt);
            }
        }
        else
        {
            if (HasAbilityForSchool(PlayerActionAbility.Walk))
            {
                if (speed > 0)
                {
                    var angle = Vector3.Angle(m_lastMoveDir, m_MoveDir);

                    // Blends toward the new direction according to how sharply it turns. At 90°
                    // with innertiaFactor 0.2 the weight is (180 − 18) / 180 = 0.9, so a tenth
                    // comes from half the old direction; going straight gives weight 1.
                    var calculatedDir = Vector3.Lerp(m_lastMoveDir * 0.5f, m_MoveDir, (180 - (angle * innertiaFactor)) / 180);

                    // Caps the blended vector at length 1 and then scales it to 3.5, so each step
                    // stays bounded whatever rMag was.
                    calculatedDir = Vector3.ClampMagnitude(calculatedDir, 1f) * 3.5f;

                    if (IsRunning)
                    {
                        m_CollisionFlags = m_CharacterController.Move(calculatedDir * (currentWalkAcc * dt * PerksConstants.Me.QuickStepsMultiplier));
                    }
                    else
                    {
                        m_CollisionFlags = m_CharacterController.Move(calculatedDir * (currentWalkAcc * dt));
                    }

                    m_lastMoveDir = calculatedDir;

                }
                else
                {
                    // With no input, the player coasts along the last direction, slowed by
                    // currentWalkAcc from the deceleration curve.
                    if (IsRunning)
                    {
                        m_CollisionFlags = m_CharacterController.Move(m_lastMoveDir * (currentWalkAcc * dt * PerksConstants.Me.QuickStepsMultiplier));
                    }
                    else
                    {
                        m_CollisionFlags = m_CharacterController.Move(m_lastMoveDir * (currentWalkAcc * dt));
                    }

                    // Drops the remembered direction once the controller has nearly stopped, so
                    // coasting ends.
                    if (m_CharacterController.velocity.magnitude < 0.001f) m_lastMoveDir = Vector3.zero;

                }
            }
        }

        // Casts from the bottom of the capsule straight down for up to 10 units and moves down by
        // the gap, which snaps the player to the floor below.
        Vector3 rayOrigin = transform.position + m_CharacterController.center - Vector3.up * (m_CharacterController.height / 2);
        RaycastHit hit;
        if (Physics.Raycast(rayOrigin, Vector3.down, out hit, 10, ignoredOnMove, QueryTriggerInteraction.UseGlobal))
        {
            var difference = Vector3.Distance(rayOrigin, hit.point);
            m_CharacterController.Move(Vector3.up * -difference);
        }

        if (!this.UseUnscaledDeltaTime && HasAbilityForSchool(PlayerActionAbility.RotateCamera))
        {
            m_MouseLook.LookRotation(transform, Camera.main.transform);
        }
    }

    private void UpdateCameraHeight()
    {
        Vector3 localPosition = CameraPoint.localPosition;
        if (m_IsCrouching && HasAbilityForSchool(PlayerActionAbility.Crouch) && CrouchAllowed)
        {
            // A fixed lerp factor in each fixed step moves the camera a share of the remaining
            // gap, e.g. 6.5% with crouchVel 0.065.
            localPosition.y = Mathf.Lerp(localPosition.y, crouchingHeight, crouchVel);
        }
        else
        {
            localPosition.y = Mathf.Lerp(localPosition.y, normalStandHeight, crouchVel);
        }

        CameraPoint.localPosition = localPosition;
    }

    private bool IsInputUnlocked()
    {
        // Movement and look need no GUI window open, this stand locked and not in a locking move,
        // no time skip, and movement enabled.
        return !GUIGenericWindow.AnyWindowActive
            && Stand.LockedStand == this
            && !Game.KitchenServices.KitchenInput.TimeSkipping
            && Game.KitchenServices.KitchenInput.PlayerMovementEnabled
            && !Stand.LockedStand.locking;
    }

    Vector3 lastPos;

    private float accTime;
    private float naccTime;

    private void GetInput(out float speed, out float curveEvaluate)
    {
        float horizontal = Game.Input.MoveHorizontal.GetAxisRaw();
        float vertical = Game.Input.MoveVertical.GetAxisRaw();

        Vector2 tempInput = new Vector2(horizontal, vertical);

        if (Game.Input.JoystickControl)
        {
            // Scales only the stored direction for joysticks. Speed below uses the raw axes, so a
            // full stick still gives full speed while m_Input is 0.04 long.
            tempInput *= 0.04f;
        }

        float inputSqrMagnitude = tempInput.sqrMagnitude;

        float inputMagnitude = Mathf.Sqrt(vertical * vertical + horizontal * horizontal);
        // A keyboard diagonal gives √2, which is capped to 1 so diagonal speed matches straight
        // speed.
        if (inputMagnitude > 1f) inputMagnitude = 1f;

        speed = m_WalkSpeed * Time.fixedDeltaTime * inputMagnitude;

        curveEvaluate = 0;
        if (inputSqrMagnitude <= 0)
        {
            // Without input the deceleration timer rises and the acceleration timer mirrors it, so
            // moving again resumes the curve from the matching point.
            naccTime = Mathf.Clamp01(naccTime + (UseUnscaledDeltaTime ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime) * walkNAcc);
            accTime = 1 - naccTime;
            currentWalkAcc = naccCurve.Evaluate(naccTime);
            curveEvaluate = currentWalkAcc;
            m_Input = Vector2.zero;
        }
        else
        {
            if (currentWalkAcc < walkZeroAcc)
            {
                // The first step of input lifts acceleration to the floor. curveEvaluate stays 0
                // for that step, so m_MoveDir is zero for it.
                currentWalkAcc = walkZeroAcc;
            }
            else
            {
                // With walkAcc 5 and a 0.02 s step, accTime gains 0.1 per step and reaches full
                // after ten steps.
                accTime += (UseUnscaledDeltaTime ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime) * walkAcc;
                accTime = Mathf.Clamp01(accTime);
                naccTime = 1 - accTime;
                currentWalkAcc = accCurve.Evaluate(accTime);
                curveEvaluate = currentWalkAcc;
            }

            m_Input = tempInput;

            //normalize input if it exceeds 1 in combined length:
            if (inputSqrMagnitude > 1)
            {
                m_Input.Normalize();
            }
        }

        currentWalkAcc = Mathf.Clamp01(currentWalkAcc);
    }
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.attachedRigidbody;
        //dont move the rigidbody if the character is on top of it
        if (m_CollisionFlags == CollisionFlags.Below)
        {
            return;
        }

        if (body == null || body.isKinematic)
        {
            return;
        }
        // Pushes loose rigidbodies with a small impulse along the last move direction.
        body.AddForceAtPosition(m_lastMoveDir * 0.1f, hit.point, ForceMode.Impulse);
    }

    public void SetCameraSmooth(float value)
    {
        if (m_MouseLook != null)
        {
            m_MouseLook.smoothTime = value;
        }
    }

    public bool HasAbilityForSchool(PlayerActionAbility ability)
    {
        // Outside cooking school every ability is allowed; inside it, only abilities in the list
        // are allowed.
        if (!CookSchoolManager.Active)
            return true;

        return specificAbilities.Contains(ability);
    }

    public void UnlockAbilityForSchool(PlayerActionAbility ability)
    {
        if (!specificAbilities.Contains(ability))
        {
            specificAbilities.Add(ability);
        }
    }

    public void UnlockAllAbilitiesForSchool()
    {
        // Fills the list with every enum value, which replaces any earlier unlocks.
        specificAbilities = new List<PlayerActionAbility>((PlayerActionAbility[])Enum.GetValues(typeof(PlayerActionAbility)));
    }

    public void LockAllAbilitiesForSchool()
    {
        specificAbilities = new List<PlayerActionAbility>();
    }

    public void LockAbilityForSchool(PlayerActionAbility ability)
    {
        specificAbilities.Remove(ability);
    }
}

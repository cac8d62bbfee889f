/*
 * Runs a microwave work stand as a countdown heater. The time switch adds seconds, and Update
 * counts them down while the door is shut. Edges in Active turn the plate spin, the loop sound and
 * the emission on or off. Other code reads Heat from the power switch, and Heat is zero unless
 * isOn is set, so it drops to zero when the door opens or the timer ends. Switch and door events
 * reach handlers wired in Awake, and a destroyed door is swapped for its replacement at runtime.
 * The nested save class copies the remaining time and restores it after load.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;
using WIUtils;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json;

public class MicrowaveStand : WorkStand, IHeater
{
    public float powerUpValue = 1f;

    [Header("MicrowaveStand")]
    public Switch powerSwitch;
    public Switch timeSwitch;
    public Switch stopSwitch;
    public Door door;
    public DoorDestruction DoorDestruction;
    public Rigidbody plate;
    public bool isOn = false;
    public float timeAdd;
    public float timeMax;
    public float rotateSpeed;

    private float time;
    private float currentRotateSpeed = 0;
    private Tween rotateTween;
    private bool lastActive;

    public Text timeText;
    public Text globalTimeText;
    public Text loText;
    public Text medText;
    public Text hiText;
    public Text doorText;

    private Sequence blinkSequence;
    public Renderer baseRenderer;

    private bool ignoreSwitch;

    public bool Active { get { return !door.IsDoorOpened && time > 0; } }

    public event Action<bool> OnHeat;

    /// <summary>
    /// Zero whenever the door is open or the oven is off; otherwise the power mode plus
    /// powerUpValue, e.g. mode 2 with powerUpValue 1 gives 3.
    /// </summary>
    public float Heat
    {
        get
        {
            if (door.IsDoorOpened || !isOn)
            {
                return 0;
            }
            return powerSwitch.Mode + powerUpValue;
        }
    }

    /// <summary>
    /// TurnOn resets this to -1; UpdateTimeText returns early when the ceiled seconds equal it.
    /// </summary>
    int previousIntTime = -1;

    public override void Awake()
    {
        base.Awake();

        timeSwitch.OnSwitchMode += TimeSwitch_OnSwitchMode;
        stopSwitch.OnClick += StopSwitch_OnClick;
        door.OnSwitchMode += Door_OnSwitchMode;
        powerSwitch.OnSwitchMode += PowerSwitch_OnSwitchMode;

        if (DoorDestruction != null)
        {
            DoorDestruction.onDoorDestroy += OnMainDoorDestroy;
        }

        Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
    }

    public override void Start()
    {
        Game.CurrentGameService.Time.Register(TimeEventType.NextMinute, NextGlobalMinute);
        NextGlobalMinute(Game.CurrentGameService.Time);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Game.CurrentGameService.Time?.Unregister(TimeEventType.NextMinute, NextGlobalMinute);
        Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
    }

    public override void Update()
    {
        base.Update();

        // Active is sampled before the countdown, so the rising edge and the timeEnd flag use the
        // state at the start of the frame.
        var active = Active;

        if (active)
        {
            time -= Time.deltaTime;
        }

        if (lastActive == false && active == true) TurnOn();
        // The falling edge re-reads Active after the decrement. timeEnd is true only when the oven
        // was running and the time crossed below zero this frame, so opening the door or pressing
        // stop turns it off without the end sound or the blinking.
        if (lastActive == true && Active == false) TurnOff(active && (time < 0));

        lastActive = Active;

        UpdateTimeText();
    }

    private void FixedUpdate()
    {
        if (currentRotateSpeed > 0)
        {
            // currentRotateSpeed is in degrees per second and is added to the plate's yaw through
            // MoveRotation, so the rigidbody turns through physics.
            Vector3 eulerAngles = plate.rotation.eulerAngles;
            plate.MoveRotation(Quaternion.Euler(eulerAngles.x, eulerAngles.y + currentRotateSpeed * Time.fixedDeltaTime, eulerAngles.z));
        }
    }

    public void Stop()
    {
        // Clearing lastActive keeps the next Update from seeing a falling edge and calling TurnOff
        // a second time.
        time = 0;
        lastActive = false;
        TurnOff(false);
    }

    void UpdateTimeText()
    {
        // Negative leftovers show as zero, and rounding up keeps a partial second visible, e.g.
        // 75.2 s left becomes 76 and reads "01:16".
        int intTime = time < 0 ? 0 : Mathf.CeilToInt(time);

        if (intTime == previousIntTime) return;

        int min = intTime / 60;
        int sec = intTime - (min * 60);

        string minText = min.ToString("D2");
        string secText = sec.ToString("D2");

        timeText.text = minText + ":" + secText;

    }

    private void TurnOn()
    {
        isOn = true;
        // Killing the running tween stops a spin-down from fighting this spin-up; the new tween
        // starts at the current speed and reaches rotateSpeed over one second.
        if (rotateTween != null) rotateTween.Kill();
        rotateTween = DOTween.To(x => currentRotateSpeed = x, currentRotateSpeed, rotateSpeed, 1);

        RunningSound(true);

        // Setting sharedMaterial changes the material asset itself, so every renderer using it
        // lights up too.
        baseRenderer.sharedMaterial.SetFloat("_EmissionToggle", 1f);

        previousIntTime = -1;
    }

    private void TurnOff(bool timeEnd)
    {
        isOn = false;
        if (rotateTween != null) rotateTween.Kill();
        rotateTween = DOTween.To(x => currentRotateSpeed = x, currentRotateSpeed, 0, 1);

        if (timeEnd)
        {
            StartBlink();
            MasterAudio.PlaySound3DAtTransform("Microwave_End_Running", transform);
        }

        RunningSound(false);

        baseRenderer.sharedMaterial.SetFloat("_EmissionToggle", 0f);
    }

    private void StopSwitch_OnClick()
    {
        // With time at zero, the next Update sees a falling edge and turns off with timeEnd false,
        // so the end blink does not start.
        time = 0;
        StopBlink();
    }

    private void TimeSwitch_OnSwitchMode(int mode)
    {
        // Set when the door is replaced; the next time switch event is swallowed once instead of
        // adding time.
        if (ignoreSwitch)
        {
            ignoreSwitch = false;

            return;
        }

        // Each press adds timeAdd, capped at timeMax, e.g. 590 + 30 with a cap of 600 gives 600.
        time += timeAdd;
        time = Mathf.Clamp(time, 0, timeMax);
        StopBlink();
    }

    private void Door_OnSwitchMode(int mode)
    {
        StopBlink();
        // Mode 1 types the door label over half a second; any other mode types it away.
        doorText.DOText(mode == 1 ? "door op." : "", 0.5f);
    }

    private void PowerSwitch_OnSwitchMode(int mode)
    {
        // Marks the chosen power level in red; modes outside 0 to 2 leave the labels as they are.
        switch (mode)
        {
            case 0:
                loText.DOColor(Color.red, 0.2f);
                medText.DOColor(Color.white, 0.2f);
                hiText.DOColor(Color.white, 0.2f);
                break;
            case 1:
                loText.DOColor(Color.white, 0.2f);
                medText.DOColor(Color.red, 0.2f);
                hiText.DOColor(Color.white, 0.2f);
                break;
            case 2:
                loText.DOColor(Color.white, 0.2f);
                medText.DOColor(Color.white, 0.2f);
                hiText.DOColor(Color.red, 0.2f);
                break;
        }
    }

    /// <summary>
    /// Stores only the remaining seconds; on load the stand's Update rebuilds the running state
    /// from Active.
    /// </summary>
    public class MicrowaveStandSave : WorkStandSave
    {
        public float time;

        public override WorkStandSave Set(WorkStand stand)
        {
            base.Set(stand);

            var s = (MicrowaveStand)stand;

            time = s.time;

            return this;
        }

        public override void AfterLoad()
        {
            base.AfterLoad();

            var s = (MicrowaveStand)Game.KitchenServices.Stands.GetWorkStand(id);
            if (s != null)
            {
                s.time = time;
            }
            else
            {
                Debug.LogError("LOAD: Missing MicrowaveStand " + id);
                return;
            }

            // A loaded stand that is not Active has its emission forced off; an Active one is
            // turned on by a later Update while lastActive is still false.
            if (!s.Active)
            {
                s.baseRenderer.sharedMaterial.SetFloat("_EmissionToggle", 0f);
            }
        }
    }

    private void StartBlink()
    {
        if (blinkSequence != null) blinkSequence.Kill();

        blinkSequence = DOTween.Sequence();
        // Loops until StopBlink kills it, switching between red and white every 0.3 s.
        blinkSequence.SetLoops(-1);
        blinkSequence.Append(timeText.DOColor(Color.red, 0.3f)).Append(timeText.DOColor(Color.white, 0.3f));
        blinkSequence.Play();
    }

    private void StopBlink()
    {
        if (blinkSequence != null)
        {
            blinkSequence.Kill();
            // Sets the label back to white after the kill, because the sequence can stop while the
            // text is red.
            timeText.DOColor(Color.white, 0.1f);
            blinkSequence = null;
        }
    }

    private void NextGlobalMinute(ITimeService tm)
    {
        globalTimeText.text = tm.GetHourMinuteString();
    }

    /// <summary>
    /// Holds the looping running sound so it can be faded out when the oven stops; it stays null if
    /// the play call returned nothing.
    /// </summary>
    SoundGroupVariation variation;
    private void RunningSound(bool on)
    {
        if (on)
        {
            var playResult = MasterAudio.PlaySound3DAtTransform("Microwave_Running_Loop", transform);
            if(playResult != null && playResult.ActingVariation != null)
            {
                variation = playResult.ActingVariation;
            }

            return;
        }

        if (variation != null)
        {
            variation.FadeOutNow();
        }
    }

    private void OnMainDoorDestroy(GameObject replacementDoor)
    {
        ignoreSwitch = true;
        // Rewires to the replacement object, so later door events and later destructions still
        // reach this stand.
        door = replacementDoor.GetComponent<Door>();
        DoorDestruction = replacementDoor.GetComponent<DoorDestruction>();
        DoorDestruction.onDoorDestroy += OnMainDoorDestroy;
        door.OnSwitchMode += Door_OnSwitchMode;
        Stop();
    }

    public override ISavePack SaveYourself()
    {
        return new MicrowaveStandSave().Set(this);
    }
}

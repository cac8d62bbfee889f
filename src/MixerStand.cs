/*
 * Plays food processor sounds around two callbacks. StartBlend and StopBlend flip IsRunning and
 * invoke the matching action, and each does nothing if the mixer is already in that state or no
 * handler is subscribed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using WIUtils;

public class MixerStand : WorkStand
{
    [Header("MixerStand")]
    public System.Action OnSwitchOn;
    public System.Action OnSwitchOff;

    [HideInInspector]
    public bool IsRunning;

    public override void Awake()
    {
        base.Awake();
    }

    public void StartBlend()
    {
        if (IsRunning || OnSwitchOn == null) return;

        IsRunning = true;
        OnSwitchOn();
        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, variationName: "SFX_Foodprocessor_Start");
        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, variationName: "SFX_Foodprocessor_Loop");
    }

    public void StopBlend()
    {
        if (!IsRunning || OnSwitchOff == null) return;

        IsRunning = false;
        OnSwitchOff();
        // Stopping every sound on this transform ends the loop started in StartBlend before the
        // end sound plays.
        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, variationName: "SFX_Foodprocessor_End");
    }
}

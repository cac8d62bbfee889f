/*
 * Turns the character's yaw and the camera's pitch from the mouse axes, with the pitch clamped,
 * optionally easing toward the target rotation at smoothTime per second.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps target rotations separate from the transforms. Init must copy the transforms' current
/// local rotations before the first LookRotation call. Each call then adds the frame's mouse
/// movement to the targets and applies them, either directly or eased.
/// </summary>
[Serializable]
public class MouseLook
{
    public float XSensitivity = 2f;
    public float YSensitivity = 2f;
    public float MinimumX = -90f;
    public float MaximumX = 90f;
    public bool smooth;
    public float smoothTime = 5f;

    private Quaternion characterTargetRot;
    private Quaternion cameraTargetRot;

    public void Init(Transform character, Transform camera)
    {
        characterTargetRot = character.localRotation;
        cameraTargetRot = camera.localRotation;
    }

    public void LookRotation(Transform character, Transform camera)
    {
        float yRot = Input.GetAxis("Mouse X") * XSensitivity;
        float xRot = Input.GetAxis("Mouse Y") * YSensitivity;

        characterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
        // eulerAngles.x comes back in 0..360, so a pitch of 350 becomes -10 before clamping;
        // unwrapped, 350 would clamp to MaximumX and the camera would snap.
        float pitch = cameraTargetRot.eulerAngles.x;
        if (pitch > 180f)
            pitch -= 360f;
        // Only yaw accumulates on the character; the camera target is rebuilt as pure pitch. For
        // example, pitch -10 with xRot 3 gives -13.
        cameraTargetRot = Quaternion.Euler(Mathf.Clamp(pitch - xRot, MinimumX, MaximumX), 0f, 0f);

        if (smooth)
        {
            // A t of smoothTime * deltaTime covers that fraction of the remaining turn each frame,
            // for example 5 * 0.016 = 0.08.
            character.localRotation = Quaternion.Slerp(character.localRotation, characterTargetRot, smoothTime * Time.deltaTime);
            camera.localRotation = Quaternion.Slerp(camera.localRotation, cameraTargetRot, smoothTime * Time.deltaTime);
        }
        else
        {
            character.localRotation = characterTargetRot;
            camera.localRotation = cameraTargetRot;
        }
    }
}

/*
 * The first-person camera rig; normalCamera defaults to the camera on the same object.
 */
using UnityEngine;

public class FpsCamera : MonoBehaviour
{
    public static FpsCamera Me { get; private set; }

    public Camera normalCamera;

    private void Awake()
    {
        Me = this;
        if (normalCamera == null)
            normalCamera = GetComponent<Camera>();
    }
}

/*
 * Shakes the camera it sits on.
 */
using UnityEngine;

public class CameraShaking : MonoBehaviour
{
}

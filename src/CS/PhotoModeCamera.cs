/*
 * The photo-mode camera; while it is enabled, kitchen input is skipped.
 */
using UnityEngine;

namespace CS
{
    public class PhotoModeCamera : MonoBehaviour
    {
        public bool CameraEnabled;
    }
}

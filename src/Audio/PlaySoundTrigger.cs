/*
 * Plays its sound group at its own place.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Audio
{
    public class PlaySoundTrigger : MonoBehaviour
    {
        [SerializeField] private string soundGroup;

        public void Play()
        {
            MasterAudio.PlaySound3DAtTransformAndForget(soundGroup, transform);
        }
    }
}

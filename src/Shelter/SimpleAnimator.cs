/*
 * Plays one animation clip at a time; CurrentClip is the clip playing.
 */
using UnityEngine;

namespace Shelter
{
    public class SimpleAnimator : MonoBehaviour
    {
        public AnimationClip CurrentClip { get; private set; }

        public void Play(AnimationClip clip)
        {
            CurrentClip = clip;
        }
    }
}

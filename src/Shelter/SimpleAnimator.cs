/*
 * Plays one animation clip at a time: CurrentClip is the clip last played, and it plays from its
 * start until its length has passed.
 */
using UnityEngine;

namespace Shelter
{
    public class SimpleAnimator : MonoBehaviour
    {
        public AnimationClip CurrentClip { get; private set; }

        public float PlayTime { get; private set; }

        public bool IsPlaying => CurrentClip != null && PlayTime < CurrentClip.length;

        public void Play(AnimationClip clip)
        {
            CurrentClip = clip;
            PlayTime = 0f;
        }

        private void Update()
        {
            if (IsPlaying)
                PlayTime += Time.deltaTime;
        }
    }
}

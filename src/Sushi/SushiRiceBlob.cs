/*
 * Plays a mixing animation for a rice blob, choosing the clip by the blob part's current setup
 * index.
 */
using System.Collections.Generic;
using Shelter;
using UnityEngine;

namespace Sushi
{
    public class SushiRiceBlob : MonoBehaviour
    {
        [SerializeField] BlobProductPart blobProductPart;
        [SerializeField] SimpleAnimator simpleAnimator;
        [SerializeField] List<AnimationClip> mixingClips;

        public int CurrentBlobSetupIndex => blobProductPart.CurrentSetupIndex;

        AnimationClip GetCurrentClip()
        {
            // An index past the end of the clip list gives null, and PlayMixing then does nothing:
            // with two clips, index 2 plays nothing.
            if (mixingClips.Count > blobProductPart.CurrentSetupIndex)
            {
                return mixingClips[blobProductPart.CurrentSetupIndex];
            }

            return null;
        }
        
        public void PlayMixing()
        {
            AnimationClip clip = GetCurrentClip();
            if (clip != null)
            {
                simpleAnimator.Play(clip);
            }
        }
    }
}

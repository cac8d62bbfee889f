/*
 * Perk that adds a share of experience to every dish's experience.
 */
using UnityEngine;

namespace Sushi
{
    public class FastLearner : Perk
    {
        [SerializeField] private float earningExperiencePercentageAddition;

        public float EarningExperiencePercentageAddition => earningExperiencePercentageAddition;
    }
}

/*
 * Perk that lowers the coins the gacha's guaranteed prize requires.
 */
using UnityEngine;

namespace Sushi
{
    public class LuckyPulls : Perk
    {
        [SerializeField] private float guaranteedPrizeRequiredCoinsPercentageDecrease;

        public float GuaranteedPrizeRequiredCoinsPercentageDecrease => guaranteedPrizeRequiredCoinsPercentageDecrease;
    }
}

/*
 * Perk that lengthens every active order's time by a share of its base time.
 */
using UnityEngine;

namespace Sushi
{
    public class BePatient : Perk
    {
        [SerializeField] private float orderTimePercentageAddition;

        public float OrderTimePercentageAddition => orderTimePercentageAddition;
    }
}

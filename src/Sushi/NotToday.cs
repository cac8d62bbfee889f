/*
 * Perk that lets the player reroll an active order a limited number of times.
 */
using UnityEngine;

namespace Sushi
{
    public class NotToday : Perk
    {
        [SerializeField] private int usagesPerDay = 1;
        private int usagesSpent;

        public int UsageLeft => usagesPerDay - usagesSpent;

        public bool CanBeUsed => IsUnlock && UsageLeft > 0;

        public void Use()
        {
            usagesSpent++;
        }
    }
}

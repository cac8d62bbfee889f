/*
 * The course of the sushi days (Game.CurrentSushiGameService.DayFlow). The time service starts each
 * day, which offers the orders of the unlocked sets again, and ends it after its last phase, which
 * raises DayEnded.
 */
using System;

namespace Sushi
{
    public class SushiDayFlow
    {
        public event Action DayEnded;

        public void StartDay()
        {
            Game.CurrentSushiGameService.Orders.PrepareAvailableOrders();
        }

        public void EndDay()
        {
            DayEnded?.Invoke();
        }
    }
}

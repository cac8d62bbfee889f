/*
 * Serving a special customer's order from its checkout slot. A dish matches the order when it is a
 * SushiPlateContainer on one of the slot's spawn points, not yet handed in (containerInCheckout),
 * whose sushi pieces (the SushiProductParts whose PhysicsController.ContainsTriggerContainer is
 * the plate) are exactly the order set's elements: for each element, ProductCount pieces whose
 * product id (stats.productID) is the element's RecipeId, and no other pieces. The first matching
 * dish is handed in (containerInCheckout set), the order is served and its experience granted.
 */
using System.Linq;
using UnityEngine;

namespace Sushi
{
    public static class SushiDishServeMethods
    {
        public static bool TryServeOrderDish(int orderUniqueId, SushiCheckoutSlot slot, out OrderDishServeResult result)
        {
            result = null;
            var sushiGame = Game.CurrentSushiGameService;
            if (!sushiGame.Orders.TryGetOrderData(orderUniqueId, out var orderData))
            {
                return false;
            }

            foreach (var spawnPoint in slot.SlotSpawnPoints)
            {
                if (spawnPoint.spawn is SushiPlateContainer plate && !plate.containerInCheckout && Matches(plate, orderData.Set))
                {
                    plate.containerInCheckout = true;
                    sushiGame.Orders.SetOrderServed(orderUniqueId);
                    sushiGame.PlayerStats.GrantDishExp(orderData.Experience);
                    result = new OrderDishServeResult();
                    return true;
                }
            }

            return false;
        }

        private static bool Matches(SushiPlateContainer plate, SushiSet set)
        {
            var held = Object.FindObjectsOfType<SushiProductPart>()
                .Where(x => x.PhysicsController.ContainsTriggerContainer == plate)
                .Select(x => x.stats.productID)
                .OrderBy(x => x);
            var wanted = set.SushiSetElements
                .SelectMany(x => Enumerable.Repeat(x.RecipeId, x.ProductCount))
                .OrderBy(x => x);
            return held.SequenceEqual(wanted);
        }
    }
}

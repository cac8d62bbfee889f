/*
 * Keeps the stock of the products whose supply is limited; which products these are comes from
 * the recipes configuration.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sushi
{
    public class LimitedProductManager
    {
        private readonly Dictionary<int, int> quantities = new Dictionary<int, int>();

        public bool IsProductLimited(int productId) => Game.Configurations.Sushi.Recipes.LimitedProductIds.Contains(productId);

        public void Add(int productId, int quantity) => quantities[productId] = GetQuantity(productId) + quantity;

        public int GetQuantity(int productId) => quantities.TryGetValue(productId, out int quantity) ? quantity : 0;
    }
}

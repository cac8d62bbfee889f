/*
 * Checks saved unlocks against the player's current level. It folds every level's rewards into
 * sets of ingredients and recipes that are granted or still locked. LoadProducts filters saved
 * product ids through these sets before unlocking them. RestoreProgressionIntegrity grants
 * anything reached levels should give, then locks recipes, sets and orders the level or
 * ingredients no longer support. The folded sets are cached per level and dropped after each
 * restore.
 */
using System.Collections.Generic;
using System.Linq;
using Sushi.Configuration;
using WIUtils;

namespace Sushi
{
    public static class ProgressionIntegrityMethods
    {
        private static SushiProgressionConfiguration ProgressionConfig => Game.Configurations.Sushi.Progression;
        private static SushiNotificationsService Notifications => Game.CurrentSushiGameService.Notifications;
        /// <summary>
        /// Reused only while the player's level matches its Level; RestoreProgressionIntegrity
        /// clears it so the next call recomputes.
        /// </summary>
        private static SummarizedProgression lastSummarizedProgression;

        /// <summary>
        /// Sandbox mode skips filtering and unlocks every saved id as is; otherwise ids that only
        /// higher levels grant are removed from the caller's list itself before unlocking.
        /// </summary>
        public static void LoadProducts(List<int> savedProductIds)
        {
            if (!GameManager.Me.IsSandboxMode)
            {
                var summarizedProgression = GetSummarizedProgression();
                RemoveLockedProducts(savedProductIds, summarizedProgression);
            }

            ProductsManager.Me.UnlockProducts(savedProductIds);
        }

        private static void RemoveLockedProducts(List<int> savedProductIds,
            SummarizedProgression summarizedProgression)
        {
            var lockedIds = summarizedProgression.LockedIngredients;
            for (var i = savedProductIds.Count - 1; i >= 0; i--)
            {
                var productId = savedProductIds[i];
                if (lockedIds.Contains(productId))
                {
                    savedProductIds.RemoveAt(i);
                    Notifications.RemoveBadge(BadgeType.Product, productId);
                }
            }
        }

        /// <summary>
        /// Missing items are granted before superfluous ones are removed, so the ingredient check
        /// below sees every ingredient that reached levels give. Orders are checked last, after
        /// their sets may have been locked.
        /// </summary>
        public static void RestoreProgressionIntegrity()
        {
            if (GameManager.Me.IsSandboxMode)
                return;

            var summarizedProgression = GetSummarizedProgression();
            UnlockMissingProgressionItems(summarizedProgression);
            RemoveSuperfluousItems(summarizedProgression);
            RemoveInvalidOrders();

            Game.CurrentSushiGameService.Orders.ValidateAvailableOrders();

            lastSummarizedProgression = null;
        }

        private static void UnlockMissingProgressionItems(SummarizedProgression summarizedProgression)
        {
            ProductsManager.Me.UnlockProducts(summarizedProgression.UnlockedIngredients.ToList());
            Game.CurrentSushiGameService.Recipes.UnlockRecipes(summarizedProgression.UnlockedRecipes);
        }

        private static void RemoveSuperfluousItems(SummarizedProgression summarizedProgression)
        {
            var recipesManager = Game.CurrentSushiGameService.Recipes;

            // Only recipes granted solely by levels above the current one; a recipe also granted
            // earlier or at start was removed from this set during calculation.
            foreach (var recipeId in summarizedProgression.LockedRecipes)
            {
                if (recipesManager.LockRecipe(recipeId))
                {
                    Notifications.RemoveBadge(BadgeType.SushiRecipe, recipeId);
                    LogRecipe("Removed unlocked recipe, insufficient level: ", recipeId);
                }
            }

            // Snapshots with ToList because LockRecipe changes the unlocked collection during the
            // loop; a badge is removed only when LockRecipe reports a change.
            foreach (var recipeId in recipesManager.UnlockedRecipes.ToList())
            {
                if (!recipesManager.AreRecipeProductsUnlocked(recipeId) && recipesManager.LockRecipe(recipeId))
                {
                    Notifications.RemoveBadge(BadgeType.SushiRecipe, recipeId);
                    LogRecipe("Removed unlocked recipe, missing ingredients: ", recipeId);
                }
            }

            // Runs after all recipe locking, so sets are validated against the final recipe state.
            foreach (var recipeSetId in recipesManager.LockInvalidSets())
            {
                Notifications.RemoveBadge(BadgeType.SetRecipe, recipeSetId);
            }
        }

        private static void LogRecipe(string prefix, int recipeId)
        {
        }

        private static void RemoveInvalidOrders()
        {
            var ordersManager = Game.CurrentSushiGameService.Orders;
            var recipesManager = Game.CurrentSushiGameService.Recipes;
            // Orders whose data can't be found are left untouched; orders whose set is locked are
            // declined.
            foreach (var orderId in ordersManager.GetActiveOrders().ToList())
            {
                if (!ordersManager.TryGetOrderData(orderId, out var orderData))
                    continue;

                if (!recipesManager.IsUnlocked(orderData.Set))
                    ordersManager.SetOrderDeclined(orderId);
            }
        }

        private static SummarizedProgression GetSummarizedProgression()
        {
            if (lastSummarizedProgression == null ||
                lastSummarizedProgression.Level != Game.CurrentSushiGameService.PlayerStats.CurrentLevel)
            {
                lastSummarizedProgression = CalculateSummarizedProgression();
            }

            return lastSummarizedProgression;
        }

        private static SummarizedProgression CalculateSummarizedProgression()
        {
            // Start-granted products and recipes seed the unlocked sets, so they can never end up
            // locked.
            var unlockedIngredients = new HashSet<int>(Game.Configurations.Common.Products.UnlockedAtStartProductsIDs);
            var lockedIngredients = new HashSet<int>();
            var unlockedRecipes =
                new HashSet<int>(Game.Configurations.Sushi.Recipes.RecipesUnlockedAtStart.Select(x => x.RecipeId));
            var lockedRecipes = new HashSet<int>();

            var config = ProgressionConfig;
            var playerStats = Game.CurrentSushiGameService.PlayerStats;
            // Rewards for levels up to and including the current one count as unlocked, later ones
            // as locked. Example: at level 3 with MaxLevel 10, rewards of levels 0–3 are unlocked
            // and 4–9 are locked.
            for (var i = 0; i < config.MaxLevel; i++)
            {
                if (!ProgressionConfig.TryGetRewards(i, out var rewards))
                    continue;
                if (i <= playerStats.CurrentLevel)
                    AddRecipesAndIngredients(rewards, unlockedIngredients, unlockedRecipes);
                else
                    AddRecipesAndIngredients(rewards, lockedIngredients, lockedRecipes);
            }


            // An id granted by both a reached and an unreached level stays unlocked.
            lockedIngredients.RemoveRange(unlockedIngredients);
            lockedRecipes.RemoveRange(unlockedRecipes);


            return new SummarizedProgression(playerStats.CurrentLevel, unlockedIngredients, lockedIngredients,
                unlockedRecipes, lockedRecipes);
        }

        private static void AddRecipesAndIngredients(LevelUpRewards rewards, HashSet<int> ingredients,
            HashSet<int> recipes)
        {
            ingredients.AddRange(rewards.UnlockedAdditionalProducts);

            // Supplier products count as ingredients of the same level as the supplier reward.
            if (ProgressionConfig.TryGetSupplier(rewards.UnlockedSupplierId, out var supplier))
                ingredients.AddRange(supplier.UnlockedProductIds);

            recipes.AddRange(rewards.UnlockedRecipes);
        }

        private class SummarizedProgression
        {
            public int Level { get; }

            public HashSet<int> UnlockedIngredients { get; }
            public HashSet<int> LockedIngredients { get; }

            public HashSet<int> UnlockedRecipes { get; }
            public HashSet<int> LockedRecipes { get; }

            public SummarizedProgression(int level, HashSet<int> unlockedIngredients, HashSet<int> lockedIngredients,
                HashSet<int> unlockedRecipes, HashSet<int> lockedRecipes)
            {
                Level = level;
                UnlockedIngredients = unlockedIngredients;
                LockedIngredients = lockedIngredients;
                UnlockedRecipes = unlockedRecipes;
                LockedRecipes = lockedRecipes;
            }
        }
    }
}

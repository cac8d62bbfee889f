/*
 * Keeps each sushi recipe's upgrade level: 0 is locked, 1 unlocked, up to 5 fully upgraded. A
 * set counts as unlocked while its own recipe is; LockInvalidSets locks the sets of which an
 * element's recipe is locked. Recipes newly unlocked by the player get a "new" badge. The levels
 * are saved, and a load puts the saved ones in their place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sushi.Configuration;

namespace Sushi
{
    public class SushiRecipesManager : ISaveable
    {
        public const int MaxUpgradeLevel = 5;

        /// <summary>
        /// Only unlocked recipes have an entry, so the keys are the unlocked recipe ids.
        /// </summary>
        private readonly Dictionary<int, int> upgradeLevels = new Dictionary<int, int>();

        private static SushiRecipesConfiguration Config => Game.Configurations.Sushi.Recipes;

        public bool SaveInDefaultSave => false;

        public int SavePriority => 1;

        public SushiRecipesManager()
        {
            UnlockRecipes(Config.RecipesUnlockedAtStart.Select(x => x.RecipeId));
            Game.SaveLoadManager.RegisterToSaveAsUnique(this);
        }

        public IEnumerable<int> UnlockedRecipes => upgradeLevels.Keys;

        public int GetRecipeUpgradeLevel(int recipeId) => upgradeLevels.TryGetValue(recipeId, out int level) ? level : 0;

        public bool IsUnlocked(int recipeId) => upgradeLevels.ContainsKey(recipeId);

        public bool IsUnlocked(SushiRecipe recipe) => IsUnlocked(recipe.RecipeId);

        public bool IsUnlocked(SushiSet set) => IsUnlocked(set.RecipeId);

        public bool AreRecipeProductsUnlocked(SushiRecipe recipe) => recipe.IngredientIds.All(ProductsManager.Me.IsUnlocked);

        /// <summary>
        /// False for an id no recipe is configured under.
        /// </summary>
        public bool AreRecipeProductsUnlocked(int recipeId) =>
            Config.TryGetSushiRecipe(recipeId, out var recipe) && AreRecipeProductsUnlocked(recipe);

        /// <summary>
        /// Raises the level by amount, up to the maximum; a locked recipe is unlocked by it.
        /// </summary>
        public void UpgradeRecipe(int recipeId, int amount)
        {
            bool wasLocked = !IsUnlocked(recipeId);
            upgradeLevels[recipeId] = Math.Min(GetRecipeUpgradeLevel(recipeId) + amount, MaxUpgradeLevel);
            if (wasLocked)
                AddBadge(recipeId);
        }

        public void UnlockRecipes(IEnumerable<int> recipeIds)
        {
            foreach (int recipeId in recipeIds)
            {
                if (!IsUnlocked(recipeId))
                    upgradeLevels[recipeId] = 1;
            }
        }

        public void UnlockRecipeAndIngredients(SushiRecipe recipe)
        {
            ProductsManager.Me.UnlockProducts(recipe.IngredientIds);
            if (IsUnlocked(recipe))
                return;
            upgradeLevels[recipe.RecipeId] = 1;
            AddBadge(recipe.RecipeId);
        }

        /// <summary>
        /// True when the recipe was unlocked.
        /// </summary>
        public bool LockRecipe(int recipeId) => upgradeLevels.Remove(recipeId);

        /// <summary>
        /// Locks every unlocked set with an element whose recipe is locked, and returns their ids.
        /// </summary>
        public IEnumerable<int> LockInvalidSets()
        {
            var invalidSets = Config.Sets
                .Where(set => IsUnlocked(set) && !set.SushiSetElements.All(x => IsUnlocked(x.RecipeId)))
                .Select(set => set.RecipeId).ToList();
            invalidSets.ForEach(id => LockRecipe(id));
            return invalidSets;
        }

        private void AddBadge(int recipeId)
        {
            var type = Config.GetSet(recipeId) != null ? BadgeType.SetRecipe : BadgeType.SushiRecipe;
            Game.CurrentSushiGameService.Notifications.AddBadge(type, recipeId);
        }
    
        public ISavePack SaveYourself() => new SaveData { upgradeLevels = new Dictionary<int, int>(upgradeLevels) };

        private class SaveData : ISavePack
        {
            public Dictionary<int, int> upgradeLevels;

            public void AfterLoad()
            {
                var levels = Game.CurrentSushiGameService.Recipes.upgradeLevels;
                levels.Clear();
                foreach (var level in upgradeLevels)
                    levels[level.Key] = level.Value;
            }
        }
    }
}

/*
 * Rolls a sushi recipe to unlock or upgrade. It first picks a rarity by configured weight, then
 * picks a recipe inside that rarity. Init runs lazily on the first CanRun or Run and builds one
 * RarityData pool per rarity. Recipes granted by level-ups, or of Unknown rarity, are held back
 * until the player unlocks them. Before every roll, UpdateRecipesStateCache re-sorts each pool's
 * unavailable, locked-available and unlocked-not-maxed lists from the recipes manager's upgrade
 * levels. Those lists decide which rarities may be rolled and which recipes compete inside one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WIUtils;

namespace Sushi
{
    public class GachaLottery
    {
        /// <summary>
        /// One pool per rarity except Unknown, so any lookup must skip Unknown first or the indexer
        /// throws.
        /// </summary>
        private readonly Dictionary<Rarity, RarityData> recipesByRarity = new Dictionary<Rarity, RarityData>();
        private readonly List<Ruleset> rulesets = new List<Ruleset>();
        /// <summary>
        /// Recipes waiting to be unlocked through progression; each leaves this list for good once
        /// the recipes manager reports it unlocked.
        /// </summary>
        private readonly List<SushiRecipe> recipesUnlockedByProgression = new List<SushiRecipe>();

        private bool isInit;

        /// <summary>
        /// Scratch lists shared by every instance and cleared at the start of each use, so their
        /// contents only hold during the call that filled them; ComputeAllowedRarities returns
        /// raritiesCache itself.
        /// </summary>
        private static readonly List<LotteryEntry> lotteryEntriesCache = new List<LotteryEntry>();
        private static readonly List<Rarity> raritiesCache = new List<Rarity>();

        private static SushiRecipesManager RecipesManager => Game.CurrentSushiGameService.Recipes;

        private void Init()
        {
            var allRecipes = Game.Configurations.Sushi.Recipes.SushiRecipes;

            // Ids that resolve to no recipe are dropped, and AddRangeDistinct keeps a recipe
            // granted by several levels from being listed twice.
            var allRecipesUnlockedByProgression = Game.Configurations.Sushi.Progression.RecipesUnlockedByLevelUps
                .Select(x => Game.Configurations.Sushi.Recipes.GetSushiRecipe(x)).Where(x => x != null);
            recipesUnlockedByProgression.AddRangeDistinct(allRecipesUnlockedByProgression);

            // Upgradable Unknown-rarity recipes have no pool of their own;
            // TryAddRecipesFromProgressionToUpgradePool later places them in the Common pool.
            var recipesUpgradedFromUnknown =
                allRecipes.Where(x => x.IsUpgradable && x.RecipeRarity == Rarity.Unknown);
            recipesUnlockedByProgression.AddRangeDistinct(recipesUpgradedFromUnknown);

            var allRarities = (Rarity[])Enum.GetValues(typeof(Rarity));
            foreach (var rarity in allRarities)
            {
                if (rarity == Rarity.Unknown)
                    continue;

                // Every recipe of the rarity not held back for progression starts in its pool's
                // unavailable list; the first UpdateRecipesStateCache sorts them into the right lists.
                var rarityRecipes = allRecipes.Where(x => x.IsUpgradable && x.RecipeRarity == rarity && !recipesUnlockedByProgression.Contains(x));
                var rarityData = new RarityData(rarityRecipes);
                recipesByRarity.Add(rarity, rarityData);
            }

            foreach (var serverRuleset in Game.Configurations.Sushi.Progression.Gacha.Rulesets)
            {
                var ruleset = new Ruleset
                {
                    allowedRarities = serverRuleset.AllowedRarities,
                    excludedRarities = allRarities.Except(serverRuleset.AllowedRarities).ToList(),
                    unlockRecipeWeight = serverRuleset.UnlockRecipeWeight
                };
                rulesets.Add(ruleset);
            }

            isInit = true;
        }

        /// <summary>
        /// True while any rarity still has a recipe to unlock or upgrade; recipes still in the
        /// unavailable list don't count, so a pool holding only those reads as Maxed.
        /// </summary>
        public bool CanRun()
        {
            if (!isInit)
                Init();
            UpdateRecipesStateCache();
            return recipesByRarity.Values.Any(x => x.CurrentState != RarityData.State.Maxed);
        }

        public GachaResult Run(int rulesetId, bool guaranteedUnlock)
        {
            if (!isInit)
                Init();

            // An out-of-range ruleset id returns a default result before any recipe state is
            // refreshed.
            if (!rulesets.IndexWithinRange(rulesetId))
                return default;
            UpdateRecipesStateCache();

            var ruleset = rulesets[rulesetId];

            var allowedRarities = ComputeAllowedRarities(ruleset, guaranteedUnlock);
            var rarityToRollFrom = SelectRandomRecipeRarity(allowedRarities);
            // Unknown is treated as "no rarity picked" and ends the run with a default result,
            // which also keeps the indexer below away from the missing Unknown key.
            if (rarityToRollFrom == Rarity.Unknown)
                return default;

            var rarityData = recipesByRarity[rarityToRollFrom];
            if (guaranteedUnlock)
                return RunGuaranteedUnlock(rarityData);

            return RunNormal(rarityData, ruleset.unlockRecipeWeight);
        }


        private void UpdateRecipesStateCache()
        {
            var recipesManager = RecipesManager;

            // Runs before the per-rarity pass, so recipes just moved into a pool are checked for
            // upgrade level 5 in the same call.
            TryAddRecipesFromProgressionToUpgradePool();

            foreach (var rarityData in recipesByRarity.Values)
            {
                UpdateUnlockedRecipes(rarityData, recipesManager);
                UpdateLockedAvailableRecipes(rarityData, recipesManager);
                UpdateUnavailableRecipes(rarityData, recipesManager);
            }
        }

        private void TryAddRecipesFromProgressionToUpgradePool()
        {
            var recipesManager = RecipesManager;
            // Iterates backwards so RemoveAt never shifts an element that hasn't been visited yet.
            for (var i = recipesUnlockedByProgression.Count - 1; i >= 0; i--)
            {
                var recipe = recipesUnlockedByProgression[i];
                if (recipesManager.IsUnlocked(recipe))
                {
                    recipesUnlockedByProgression.RemoveAt(i);
                    // Unknown-rarity recipes are upgraded from the Common pool.
                    var recipeRarity = recipe.RecipeRarity == Rarity.Unknown ? Rarity.Common : recipe.RecipeRarity;
                    if (recipesByRarity.TryGetValue(recipeRarity, out var rarityData))
                        rarityData.unlockedNotMaxedRecipes.Add(recipe);
                }
            }
        }

        /// <summary>
        /// A recipe at upgrade level 5 leaves every list. Above 0, it moves to unlocked-not-maxed.
        /// At 0 with all its products unlocked, it moves to locked-available. Otherwise it stays
        /// unavailable.
        /// </summary>
        private static void UpdateUnavailableRecipes(RarityData rarityData, SushiRecipesManager recipesManager)
        {
            for (var i = rarityData.unavailableRecipes.Count - 1; i >= 0; i--)
            {
                var recipe = rarityData.unavailableRecipes[i];
                var upgradeLevel = recipesManager.GetRecipeUpgradeLevel(recipe.RecipeId);
                if (upgradeLevel == SushiRecipesManager.MaxUpgradeLevel)
                    rarityData.unavailableRecipes.RemoveAt(i);
                else if (upgradeLevel > 0)
                {
                    rarityData.unavailableRecipes.RemoveAt(i);
                    rarityData.unlockedNotMaxedRecipes.Add(recipe);
                }
                else if (recipesManager.AreRecipeProductsUnlocked(recipe))
                {
                    rarityData.unavailableRecipes.RemoveAt(i);
                    rarityData.lockedAvailableRecipes.Add(recipe);
                }
            }
        }

        /// <summary>
        /// Locked-available recipes only move forward, into unlocked-not-maxed, or drop out at
        /// upgrade level 5; they never fall back to unavailable.
        /// </summary>
        private static void UpdateLockedAvailableRecipes(RarityData rarityData, SushiRecipesManager recipesManager)
        {
            for (var i = rarityData.lockedAvailableRecipes.Count - 1; i >= 0; i--)
            {
                var recipe = rarityData.lockedAvailableRecipes[i];
                var upgradeLevel = recipesManager.GetRecipeUpgradeLevel(recipe.RecipeId);
                if (upgradeLevel == SushiRecipesManager.MaxUpgradeLevel)
                    rarityData.lockedAvailableRecipes.RemoveAt(i);
                else if (upgradeLevel > 0)
                {
                    rarityData.lockedAvailableRecipes.RemoveAt(i);
                    rarityData.unlockedNotMaxedRecipes.Add(recipe);
                }
            }
        }

        private static void UpdateUnlockedRecipes(RarityData rarityData, SushiRecipesManager recipesManager)
        {
            for (var i = rarityData.unlockedNotMaxedRecipes.Count - 1; i >= 0; i--)
            {
                var recipe = rarityData.unlockedNotMaxedRecipes[i];
                if (recipesManager.GetRecipeUpgradeLevel(recipe.RecipeId) == SushiRecipesManager.MaxUpgradeLevel)
                    rarityData.unlockedNotMaxedRecipes.RemoveAt(i);
            }
        }

        /// <summary>
        /// Locked-available recipes weigh unlockWeight and unlocked ones weigh 1. Example: two
        /// locked recipes at 0.5 and three unlocked recipes give a total weight of 4, of which 1
        /// leads to an unlock. An empty pool returns a default result.
        /// </summary>
        private static GachaResult RunNormal(RarityData rarityData, float unlockWeight)
        {
            lotteryEntriesCache.Clear();

            for (var i = 0; i < rarityData.lockedAvailableRecipes.Count; i++)
            {
                var recipe = rarityData.lockedAvailableRecipes[i];
                lotteryEntriesCache.Add(new LotteryEntry(recipe, unlockWeight));
            }

            for (var i = 0; i < rarityData.unlockedNotMaxedRecipes.Count; i++)
            {
                var recipe = rarityData.unlockedNotMaxedRecipes[i];
                lotteryEntriesCache.Add(new LotteryEntry(recipe));
            }

            if (lotteryEntriesCache.Count == 0)
                return default;

            var recipeResult = lotteryEntriesCache.RandomElementWeighted(x => x.weight).recipe;
            return new GachaResult(Upgrade(recipeResult), recipeResult);
        }

        /// <summary>
        /// If the rarity has nothing left to unlock, it upgrades an unlocked-not-maxed recipe by
        /// the configured guaranteed amount. Otherwise it unlocks a locked-available recipe by one
        /// step. A null pick returns a default result.
        /// </summary>
        private static GachaResult RunGuaranteedUnlock(RarityData rarityData)
        {
            IReadOnlyList<SushiRecipe> recipeCandidates = null;
            var upgradeAmount = 1;
            if (rarityData.AreAllRecipesUnlocked)
            {
                recipeCandidates = rarityData.unlockedNotMaxedRecipes;
                upgradeAmount = Game.Configurations.Sushi.Progression.Gacha.GuaranteedPrizeUpgradeAmount;
            }
            else
            {
                recipeCandidates = rarityData.lockedAvailableRecipes;
            }

            var recipe = recipeCandidates.RandomElement();
            if (recipe == null)
                return default;

            return new GachaResult(Upgrade(recipe, upgradeAmount), recipe, true);
        }

        private static GachaResultType Upgrade(SushiRecipe recipe, int upgradeAmount = 1)
        {
            // Read before upgrading, so an upgrade applied to a locked recipe is reported as an
            // Unlock.
            var unlocked = RecipesManager.IsUnlocked(recipe);
            RecipesManager.UpgradeRecipe(recipe.RecipeId, upgradeAmount);

            if (!unlocked)
                return GachaResultType.Unlock;

            return GachaResultType.Upgrade;
        }

        /// <summary>
        /// Rarities with no config entry weigh 1.
        /// </summary>
        private static float GetRarityWeight(Rarity rarity)
        {
            if (Game.Configurations.Sushi.Progression.TryGetRarityConfig(rarity, out var rarityConfig))
                return rarityConfig.ChanceWeight;
            return 1f;
        }

        private Rarity SelectRandomRecipeRarity(IReadOnlyList<Rarity> rarities) =>
            rarities.RandomElementWeighted(GetRarityWeight);

        /// <summary>
        /// For a guaranteed roll, rarities that still have locked-available recipes (state Other)
        /// are preferred. Otherwise it takes allowed rarities that aren't Maxed, then excluded
        /// ones. Example: if the ruleset allows only Common and Common is Maxed, a non-maxed
        /// excluded rarity is rolled instead.
        /// </summary>
        private IReadOnlyList<Rarity> ComputeAllowedRarities(Ruleset ruleset, bool guaranteedUnlock)
        {
            var allowedRarities = raritiesCache;
            allowedRarities.Clear();
            if (guaranteedUnlock)
            {
                AddRaritiesWithState(allowedRarities, ruleset.allowedRarities, RarityData.State.Other);
                if (allowedRarities.Count > 0)
                    return allowedRarities;
            }

            AddRaritiesWithState(allowedRarities, ruleset.allowedRarities, RarityData.State.Unlocked);
            if (allowedRarities.Count == 0)
                AddRaritiesWithState(allowedRarities, ruleset.excludedRarities, RarityData.State.Unlocked);
            return allowedRarities;
        }

        /// <summary>
        /// States compare by declaration order (Other &lt; Unlocked &lt; Maxed), so a maxState of
        /// Unlocked admits both Other and Unlocked. Unknown is skipped because it has no pool.
        /// </summary>
        private void AddRaritiesWithState(List<Rarity> target, IReadOnlyList<Rarity> rarities, RarityData.State maxState)
        {
            for (var i = 0; i < rarities.Count; i++)
            {
                var rarity = rarities[i];
                if (rarity == Rarity.Unknown)
                    continue;

                if (recipesByRarity[rarity].CurrentState <= maxState)
                    target.Add(rarity);
            }
        }

        private readonly struct LotteryEntry
        {
            public readonly SushiRecipe recipe;
            public readonly float weight;

            public LotteryEntry(SushiRecipe recipe, float weight = 1f)
            {
                this.recipe = recipe;
                this.weight = weight;
            }
        }

        private class Ruleset
        {
            public IReadOnlyList<Rarity> allowedRarities;
            public IReadOnlyList<Rarity> excludedRarities;
            public float unlockRecipeWeight;
        }

        /// <summary>
        /// Each tracked recipe sits in at most one of the three working lists and in none once it
        /// reaches upgrade level 5; recipes keeps the full original set.
        /// </summary>
        private class RarityData
        {
            public readonly List<SushiRecipe> recipes;
            public readonly List<SushiRecipe> lockedAvailableRecipes = new List<SushiRecipe>();
            public readonly List<SushiRecipe> unlockedNotMaxedRecipes = new List<SushiRecipe>();
            public readonly List<SushiRecipe> unavailableRecipes = new List<SushiRecipe>();

            public bool AreAllRecipesMaxed => unlockedNotMaxedRecipes.Count == 0;
            public bool AreAllRecipesUnlocked => lockedAvailableRecipes.Count == 0;

            public State CurrentState
            {
                // Example: no locked-available recipes and two unlocked-not-maxed recipes give
                // Unlocked; one locked-available recipe gives Other regardless of the rest.
                get
                {
                    if (AreAllRecipesUnlocked)
                        return AreAllRecipesMaxed ? State.Maxed : State.Unlocked;

                    return State.Other;
                }
            }

            public RarityData(IEnumerable<SushiRecipe> rarityRecipes)
            {
                recipes = new List<SushiRecipe>(rarityRecipes);
                unavailableRecipes.AddRange(recipes);
            }

            public enum State
            {
                Other,
                Unlocked,
                Maxed
            }
        }
    }

    /// <summary>
    /// UsedGuaranteedPrize is set only by a guaranteed-unlock roll; failed rolls return the default
    /// value.
    /// </summary>
    public readonly struct GachaResult
    {
        public GachaResultType Type { get; }
        public SushiRecipe Recipe { get; }

        public bool UsedGuaranteedPrize { get; }

        public GachaResult(GachaResultType type, SushiRecipe recipe, bool usedGuaranteedPrize = false)
        {
            Type = type;
            Recipe = recipe;
            UsedGuaranteedPrize = usedGuaranteedPrize;
        }
    }
}

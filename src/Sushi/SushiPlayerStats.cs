/*
 * Holds the sushi player's experience, level, perk points, belt, gacha points and guaranteed-prize
 * progress, and saves and loads them. AddExp feeds CheckLevelUp, which can chain several
 * level-ups. Each level-up applies that level's rewards and raises events. PlayGacha charges gacha
 * points and drives the GachaLottery created in Initialize. Its guaranteed prize triggers once
 * accumulated coins reach the perk-adjusted requirement. Outside PlayGacha, point and experience
 * changes do nothing in sandbox mode.
 */
using System;
using UnityEngine;
using WIUtils;

namespace Sushi
{
    public class SushiPlayerStats : Initialization.IInitializable, ISaveable
    {
        private GachaLottery gachaLottery;

        public const int START_LEVEL = 0;

        public event Action<FishSupplier> SupplierUnlocked;
        public event Action PerkPointsChanged;
        public event Action<int> LevelGained;
        public event Action GachaPlayed;
        public event Action<MasteryBelt> BeltAwarded;

        public int TotalExp { get; private set; }
        public int AccumulatedExp { get; private set; }
        public int CurrentLevel { get; private set; }
        public int GachaPoints { get; set; }
        /// <summary>
        /// With LuckyPulls, the base requirement shrinks by the perk's percentage and is rounded.
        /// Example: 200 with a 0.25 decrease gives 150.
        /// </summary>
        public int GuaranteedPrizeCoinsRequirement
        {
            get
            {
                if (SkillSystem.TryGetPerkUnlockedStatic<LuckyPulls>(out var perk))
                {
                    var reducedAmount = GuaranteedPrizeCoinsRequirementPure *
                                        (1 - perk.GuaranteedPrizeRequiredCoinsPercentageDecrease);
                    return Mathf.RoundToInt(reducedAmount);
                }

                return GuaranteedPrizeCoinsRequirementPure;
            }
        }

        public int GuaranteedPrizeAccumulatedCoins { get; set; }

        /// <summary>
        /// The setter clamps to 0–1 and stores coins. Example: requirement 150 and value 0.5 store
        /// 75 coins.
        /// </summary>
        public float GuaranteedPrizeProgress
        {
            get => (float)GuaranteedPrizeAccumulatedCoins / GuaranteedPrizeCoinsRequirement;
            set
            {
                value = Mathf.Clamp01(value);
                GuaranteedPrizeAccumulatedCoins = Mathf.RoundToInt(GuaranteedPrizeCoinsRequirement * value);
            }
        }

        public int PerkPoints { get; private set; }
        public MasteryBelt AchievedBelt { get; private set; }
        public bool Initialized { get; private set; }

        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        private Configuration.SushiProgressionConfiguration ProgressionConfig => Game.Configurations.Sushi.Progression;
        private int GuaranteedPrizeCoinsRequirementPure => Game.Configurations.Sushi.Progression.Gacha.GuaranteedPrizeCoinsRequirement;

        public void Initialize(Action initialized)
        {
            this.AssertNotInitialized();
            Game.SaveLoadManager.RegisterToSave(this);

            // SetDataFromSave overwrites all of these when a save is loaded.
            TotalExp = 0;
            AccumulatedExp = 0;
            CurrentLevel = START_LEVEL;
            GachaPoints = 0;
            PerkPoints = 0;
            GuaranteedPrizeAccumulatedCoins = 0;
            AchievedBelt = MasteryBelt.None;

            gachaLottery = new GachaLottery();

            Initialized = true;
            initialized?.Invoke();
        }

        public void Deinitialize()
        {
            this.AssertInitialized();
            Game.SaveLoadManager.UnregisterFromSave(this);
            gachaLottery = null;
            Initialized = false;
        }

        public ISavePack SaveYourself() => new SushiPlayerStatsSave().Set(this);

        public void SetDataFromSave(SushiPlayerStatsSave saveData)
        {
            CurrentLevel = saveData.currentLevel;
            TotalExp = saveData.totalExp;
            AccumulatedExp = saveData.accumulatedExp;
            AchievedBelt = saveData.achievedMastery;
            GachaPoints = saveData.gachaPoints;
            // The save field holds accumulated coins, not the 0–1 fraction.
            GuaranteedPrizeAccumulatedCoins = saveData.guaranteedPrizeProgress;
            PerkPoints = saveData.perkPoints;
        }

        public void AddPerkPoints(int perkPointsToAdd)
        {
            if (GameManager.Me.IsSandboxMode)
                return;
            PerkPoints += perkPointsToAdd;
            PerkPointsChanged?.Invoke();
        }

        public void SubtractPerkPoints(int perkPointsToSubtract)
        {
            if (GameManager.Me.IsSandboxMode)
                return;
            PerkPoints -= perkPointsToSubtract;
            PerkPointsChanged?.Invoke();
        }

        public void GrantDishExp(int dishBaseXp)
        {
            if (GameManager.Me.IsSandboxMode)
                return;
            AddExp(ModifyExpByPerk(dishBaseXp));
        }

        /// <summary>
        /// FastLearner adds a rounded percentage on top. Example: 40 exp with 0.25 adds 10, giving
        /// 50.
        /// </summary>
        public int ModifyExpByPerk(int amount)
        {
            if (SkillSystem.TryGetPerkUnlockedStatic<FastLearner>(out var perk))
                amount += Mathf.RoundToInt(perk.EarningExperiencePercentageAddition * amount); //perk
            return amount;
        }

        public void AddExp(int amount)
        {
            if (GameManager.Me.IsSandboxMode)
                return;
            AccumulatedExp += amount;
            TotalExp += amount;
            CheckLevelUp();
        }

        /// <summary>
        /// Consumes only the current level's requirement; OnLevelUp calls back here, so leftover
        /// exp can chain further levels. Example: 250 exp against 100 per level gives two level-ups
        /// and leaves 50. Past the last configured level, the lookup fails and exp just
        /// accumulates.
        /// </summary>
        private void CheckLevelUp()
        {
            if (!TryGetRequiredExpForNextLevel(out var requiredXp))
                return;

            if (requiredXp <= AccumulatedExp)
            {
                AccumulatedExp -= requiredXp;
                OnLevelUp();
            }
        }

        public bool TryGetRequiredExpForNextLevel(out int requiredExp)
        {
            return Game.Configurations.Sushi.Progression.TryGetRequiredExpForNext(CurrentLevel, out requiredExp);
        }

        public void OnLevelUp()
        {
            // The level rises before rewards are looked up, so rewards are read for the level just
            // reached.
            CurrentLevel++;

            if (ProgressionConfig.TryGetRewards(CurrentLevel, out var rewards))
                ApplyRewards(rewards);

            LevelGained?.Invoke(CurrentLevel);

            CheckLevelUp();
        }

        private void ApplyRewards(LevelUpRewards rewards)
        {
            AddPerkPoints(rewards.PerkPoints);
            // Each reward gacha point adds five to the balance.
            var multiplier = 5;
            GachaPoints += rewards.GachaPoints * multiplier;
            // Belts only ever rise; a lower or equal awarded belt is ignored and raises no event.
            if (rewards.AwardedBelt > AchievedBelt)
            {
                AchievedBelt = rewards.AwardedBelt;
                BeltAwarded?.Invoke(rewards.AwardedBelt);
            }

            if (ProgressionConfig.TryGetSupplier(rewards.UnlockedSupplierId, out var supplier))
            {
                UnlockProducts(supplier.UnlockedProductIds);
                SupplierUnlocked?.Invoke(supplier);
            }

            UnlockProducts(rewards.UnlockedAdditionalProducts);

            foreach (var recipeId in rewards.UnlockedRecipes)
            {
                if (Game.Configurations.Sushi.Recipes.TryGetSushiRecipe(recipeId, out var recipe))
                    Game.CurrentSushiGameService.Recipes.UnlockRecipeAndIngredients(recipe);
            }
        }

        /// <summary>
        /// Products a level unlocks get a product badge, as recipes get theirs.
        /// </summary>
        private static void UnlockProducts(System.Collections.Generic.List<int> productIds)
        {
            ProductsManager.Me.UnlockProducts(productIds);
            foreach (var productId in productIds)
                Game.CurrentSushiGameService.Notifications.AddBadge(BadgeType.Product, productId);
        }

        public bool IsSupplierUnlocked(FishSupplier supplier) => IsSupplierUnlocked(supplier.Id);

        /// <summary>
        /// A supplier with no configured belt reads as locked; otherwise it is unlocked once the
        /// achieved belt is at least that belt.
        /// </summary>
        public bool IsSupplierUnlocked(int supplierId)
        {
            if (!ProgressionConfig.TryGetBeltBySupplier(supplierId, out var belt))
                return false;

            return AchievedBelt >= belt;
        }

        public bool CanPlayGacha()
        {
            return gachaLottery.CanRun();
        }

        public GachaResult PlayGacha(int ruleset, int cost)
        {
            // Negative costs and costs above the balance return a default result without rolling.
            if (cost < 0 || GachaPoints < cost)
                return default;

            var coinsRequirement = GuaranteedPrizeCoinsRequirement;
            var guaranteedUnlock = GuaranteedPrizeAccumulatedCoins >= coinsRequirement;
            var prize = gachaLottery.Run(ruleset, guaranteedUnlock);
            // Points are charged only when the roll produced something. A guaranteed prize
            // subtracts the requirement and keeps any overflow; for example, 170 coins against 150
            // leaves 20. Only normal upgrades, not unlocks, add the cost toward the next
            // guaranteed prize.
            if (prize.Type != GachaResultType.None)
            {
                GachaPoints -= cost;
                if (prize.UsedGuaranteedPrize)
                {
                    GuaranteedPrizeAccumulatedCoins -= coinsRequirement;
                }
                else if (prize.Type == GachaResultType.Upgrade)
                    GuaranteedPrizeAccumulatedCoins += cost;
            }

            // Raised on every call that reaches the roll, including rolls that produced nothing.
            GachaPlayed?.Invoke();
            return prize;
        }
    }
}

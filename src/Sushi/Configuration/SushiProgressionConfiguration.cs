/*
 * The sushi progression: levels with the exp each needs and the rewards reaching it gives,
 * rarity weights, the gacha rulesets and guaranteed prize, and the fish suppliers with the belt
 * each needs. Level 0 is the start; levels run from 0 to MaxLevel - 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Sushi.Configuration
{
    public class SushiProgressionConfiguration
    {
        [SerializeField] private List<Level> levels = new List<Level>();
        [SerializeField] private List<RarityConfig> rarities = new List<RarityConfig>();
        [SerializeField] private GachaConfig gacha = new GachaConfig();
        [SerializeField] private List<SupplierBelt> suppliers = new List<SupplierBelt>();

        /// <summary>
        /// This list is not a serialized field, so only the loop in Load fills it.
        /// </summary>
        private readonly List<FishSupplier> fishSuppliers = new List<FishSupplier>();

        public GachaConfig Gacha => gacha;
        public int MaxLevel => levels.Count;
        /// <summary>
        /// Flattens every level's unlocked recipes in level order, level 0's included.
        /// </summary>
        public IEnumerable<int> RecipesUnlockedByLevelUps => levels.SelectMany(x => x.rewards.UnlockedRecipes);
        public IReadOnlyList<FishSupplier> Suppliers => fishSuppliers;

        public void Load(JObject json)
        {
            // The suppliers array is read twice: JsonUtility fills the id-and-belt list, and each
            // entry is also loaded as a FishSupplier asset, so both lists follow the file's order.
            JsonUtility.FromJsonOverwrite(json.ToString(), this);
            foreach (JToken supplier in json["suppliers"])
                fishSuppliers.Add(GameConfigurations.LoadAsset<FishSupplier>(supplier));
        }

        /// <summary>
        /// The exp needed to go from level to the next one; false at the last level.
        /// </summary>
        public bool TryGetRequiredExpForNext(int level, out int requiredExp)
        {
            // A level's requiredExp is the exp needed to reach it, so this method never reads
            // level 0's value. With three levels, level 1 gives levels[2].requiredExp and true,
            // while level 2 gives 0 and false.
            bool hasNext = level + 1 < levels.Count;
            requiredExp = hasNext ? levels[level + 1].requiredExp : 0;
            return hasNext;
        }

        public bool TryGetRewards(int level, out LevelUpRewards rewards)
        {
            // Gives null and false for a level past the list, and also for a level whose rewards
            // the JSON left empty.
            rewards = level < levels.Count ? levels[level].rewards : null;
            return rewards != null;
        }

        /// <summary>
        /// Takes the first entry with this rarity; false, with config null, when the rarity has
        /// none.
        /// </summary>
        public bool TryGetRarityConfig(Rarity rarity, out RarityConfig config) =>
            (config = rarities.Find(x => x.Rarity == rarity)) != null;

        public bool TryGetSupplier(int supplierId, out FishSupplier supplier) =>
            (supplier = fishSuppliers.Find(x => x.Id == supplierId)) != null;

        public bool TryGetBeltBySupplier(int supplierId, out MasteryBelt belt)
        {
            // The belt list is separate from fishSuppliers, so a supplier can load without a belt
            // entry. In that case this gives MasteryBelt.None and false.
            var entry = suppliers.Find(x => x.id == supplierId);
            belt = entry != null ? entry.belt : MasteryBelt.None;
            return entry != null;
        }

        [Serializable]
        private class Level
        {
            public int requiredExp;
            public LevelUpRewards rewards;
        }

        [Serializable]
        private class SupplierBelt
        {
            public int id;
            public MasteryBelt belt;
        }

        [Serializable]
        public class RarityConfig
        {
            [SerializeField] private Rarity rarity;
            [SerializeField] private float chanceWeight = 1f;

            public Rarity Rarity => rarity;
            public float ChanceWeight => chanceWeight;
        }

        [Serializable]
        public class GachaConfig
        {
            [SerializeField] private List<RulesetConfig> rulesets = new List<RulesetConfig>();
            [SerializeField] private int guaranteedPrizeUpgradeAmount = 1;
            [SerializeField] private int guaranteedPrizeCoinsRequirement;

            public IEnumerable<RulesetConfig> Rulesets => rulesets;
            public int GuaranteedPrizeUpgradeAmount => guaranteedPrizeUpgradeAmount;
            public int GuaranteedPrizeCoinsRequirement => guaranteedPrizeCoinsRequirement;
        }

        [Serializable]
        public class RulesetConfig
        {
            [SerializeField] private List<Rarity> allowedRarities = new List<Rarity>();
            [SerializeField] private float unlockRecipeWeight = 1f;

            public List<Rarity> AllowedRarities => allowedRarities;
            public float UnlockRecipeWeight => unlockRecipeWeight;
        }
    }
}

/*
 * Serialized per-level reward data. SushiPlayerStats applies it when the level is reached, and
 * ProgressionIntegrityMethods reads it to rebuild what each level grants.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    [System.Serializable]
    public class LevelUpRewards
    {
        public int PerkPoints => perkPoints;
        public int GachaPoints => gachaPoints;
        public MasteryBelt AwardedBelt => awardedBelt;

        public int UnlockedSupplierId => unlockedSupplierId;

        public List<int> UnlockedAdditionalProducts => unlockedAdditionalProducts;

        public List<int> UnlockedRecipes => unlockedRecipes;


        [SerializeField] private int perkPoints = 1;
        [SerializeField] private int gachaPoints = 1;
        [SerializeField] private MasteryBelt awardedBelt;

        /// <summary>
        /// Defaults to -1; consumers act on it only when TryGetSupplier finds a supplier for the
        /// id.
        /// </summary>
        [SerializeField] private int unlockedSupplierId = -1;

        [Tooltip("Fish products should be specified in supplier configuration!")] [SerializeField]
        private List<int> unlockedAdditionalProducts;

        [Tooltip("Recipe will unlock all required products.")] [SerializeField]
        private List<int> unlockedRecipes;
    }
}

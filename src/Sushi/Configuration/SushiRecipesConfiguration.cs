/*
 * The sushi recipes, the recipes unlocked at start, the dish sets with their extras count and
 * size, and the products of limited supply. Each set is an asset read from the same entry that
 * gives its extras and size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Sushi.Configuration
{
    public class SushiRecipesConfiguration
    {
        [SerializeField] private List<SushiRecipe> recipes = new List<SushiRecipe>();
        [SerializeField] private List<int> recipesUnlockedAtStart = new List<int>();
        [SerializeField] private List<SetSetup> sets = new List<SetSetup>();
        [SerializeField] private List<int> limitedProductIds = new List<int>();

        private readonly List<SushiSet> sushiSets = new List<SushiSet>();

        public IEnumerable<SushiRecipe> SushiRecipes => recipes;
        public IEnumerable<SushiRecipe> RecipesUnlockedAtStart => recipesUnlockedAtStart.Select(GetSushiRecipe);
        public IReadOnlyList<SushiSet> Sets => sushiSets;
        public IEnumerable<int> LimitedProductIds => limitedProductIds;

        public void Load(JObject json)
        {
            JsonUtility.FromJsonOverwrite(json.ToString(), this);
            foreach (JToken set in json["sets"])
                sushiSets.Add(GameConfigurations.LoadAsset<SushiSet>(set));
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public SushiRecipe GetSushiRecipe(int id) => recipes.Find(x => x.RecipeId == id);

        public bool TryGetSushiRecipe(int id, out SushiRecipe recipe) => (recipe = GetSushiRecipe(id)) != null;

        /// <summary>
        /// The set whose own recipe id this is; null when there is none.
        /// </summary>
        public SushiSet GetSet(int recipeId) => sushiSets.Find(x => x.RecipeId == recipeId);

        public int GetSetExtrasCount(SushiSet set) => sets.Find(x => x.recipeId == set.RecipeId).extrasCount;

        public SushiSetSize GetSetSize(SushiSet set) => sets.Find(x => x.recipeId == set.RecipeId).size;

        [Serializable]
        private class SetSetup
        {
            public int recipeId;
            public int extrasCount;
            public SushiSetSize size;
        }
    }
}

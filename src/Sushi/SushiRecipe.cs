/*
 * Configuration of one sushi recipe: its id, rarity, whether the gacha may upgrade it, and the
 * product ids of its ingredients. A set's recipe is a recipe too, with no ingredients.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class SushiRecipe
    {
        [SerializeField] private int recipeId;
        [SerializeField] private Rarity rarity;
        [SerializeField] private bool upgradable = true;
        [SerializeField] private List<int> ingredientIds = new List<int>();

        public int RecipeId => recipeId;
        public Rarity RecipeRarity => rarity;
        public bool IsUpgradable => upgradable;
        public List<int> IngredientIds => ingredientIds;
    }
}

/*
 * Serializable entry of a dish set, pairing a recipe id with how many pieces of it the set holds.
 * The product id field is kept but marked obsolete.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sushi
{
    [Serializable]
    public class SushiSetElement
    {
        [SerializeField] private int productCount;

        [Obsolete]
        [SerializeField] private int productId;
        [SerializeField] private int recipeId;
        
        public int ProductCount => productCount;
        
        [Obsolete]
        public int ProductId => productId;
        public int RecipeId => recipeId;
    }
}

/*
 * The checkout stand; OnBringOutOrder is raised with the dish's score when an order is brought
 * out.
 */
using System;
using UnityEngine;

namespace Recipes
{
    public class CheckoutStand : MonoBehaviour
    {
        public static event Action<RecipeScoreData> OnBringOutOrder;

        public void BringOutOrder(RecipeScoreData score)
        {
            OnBringOutOrder?.Invoke(score);
        }
    }
}

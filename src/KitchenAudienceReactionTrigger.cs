/*
 * Listens for orders brought out at the checkout stand and picks an audience reaction from the
 * dish's star count, using two thresholds set in the inspector.
 */
using Recipes;
using UnityEngine;

public class KitchenAudienceReactionTrigger : MonoBehaviour
{
    [SerializeField]
    private KitchenAudienceController kitchenAudience;
    [Header("[ Settings ]")]
    [SerializeField]
    private DishCheckoutReactionData dishCheckoutData;
    private KitchenAudienceController KitchenAudience => kitchenAudience;
    private DishCheckoutReactionData DishCheckoutData => dishCheckoutData;

    /// <summary>
    /// The handler goes on a static event, so OnDestroy must remove it or the event would keep
    /// calling a destroyed component.
    /// </summary>
    protected virtual void Start()
    {
        AttachToEvents();
    }

    protected virtual void OnDestroy()
    {
        DetachFromEvents();
    }

    private void AttachToEvents()
    {
        CheckoutStand.OnBringOutOrder += CheckoutStand_OnBringOutOrder;
    }

    private void DetachFromEvents()
    {
        CheckoutStand.OnBringOutOrder -= CheckoutStand_OnBringOutOrder;
    }

    /// <summary>
    /// Positive is tested first: with thresholds 4 and 2, five stars is positive, three is neutral
    /// and one is negative, and a neutral threshold at or above the positive one leaves neutral
    /// unreachable.
    /// </summary>
    private void CheckoutStand_OnBringOutOrder(RecipeScoreData score)
    {
        if (score.stars >= DishCheckoutData.PositiveReactionMinimumStarCount)
        {
            KitchenAudience.TriggerPositiveReaction();
        }
        else if (score.stars >= DishCheckoutData.NeutralReactionMinimumStarCount)
        {
            KitchenAudience.TriggerNeutralReaction();
        }
        else
        {
            KitchenAudience.TriggerNegativeReaction();
        }
    }

    [System.Serializable]
    class DishCheckoutReactionData
    {
        [SerializeField]
        int positiveReactionMinimumStarCount;
        [SerializeField]
        int neutralReactionMinimumStarCount;

        public int PositiveReactionMinimumStarCount => positiveReactionMinimumStarCount;
        public int NeutralReactionMinimumStarCount => neutralReactionMinimumStarCount;
    }
}

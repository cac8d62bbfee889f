/*
 * Configuration asset describing one dish set: its recipe id, localization key, the elements and
 * counts it contains, and two icons. Extras count and set size come from the recipe configuration.
 */
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sushi
{
    [CreateAssetMenu(fileName = "SushiSets", menuName = "Sushi/Sushi Set")]
    public class SushiSet : ScriptableObject
    {
        [SerializeField] private int recipeId;

        [SerializeField] private string localizationId;

        [SerializeField] private List<SushiSetElement> sushiSetElements;

        /// <summary>
        /// Keeps data serialized under the older field name when assigning the small icon.
        /// </summary>
        [FormerlySerializedAs("iconAssetReference")]
        [SerializeField] private AssetBundleAssetReference smallIconAssetReference;
        [SerializeField] private AssetBundleAssetReference bigIconAssetReference;

        public int RecipeId => recipeId;
        public IReadOnlyList<SushiSetElement> SushiSetElements => sushiSetElements;
        public string LocalizationId => localizationId;
        /// <summary>
        /// Each access calls LoadAsset again, with no caching in this class.
        /// </summary>
        public Sprite SmallIcon => smallIconAssetReference.LoadAsset<Sprite>();
        public Sprite BigIcon => bigIconAssetReference.LoadAsset<Sprite>();

        public int GetExtrasCount() {
            return Game.Configurations.Sushi.Recipes.GetSetExtrasCount(this);
        }

        public SushiSetSize GetSetSize() {
            return Game.Configurations.Sushi.Recipes.GetSetSize(this);
        }
        
        /// <summary>
        /// Sums ProductCount across all elements; for example, elements of 2 and 3 give 5.
        /// </summary>
        public int GetElementsCount()
        {
            int count = 0;
            
            for (int i = 0; i < sushiSetElements.Count; i++)
            {
                count += sushiSetElements[i].ProductCount;
            }

            return count;
        }
    }
}

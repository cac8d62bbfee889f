/*
 * Describes a fish supplier: its id, the product IDs it unlocks, an icon loaded through an asset
 * bundle reference, and localization keys built from the id.
 */
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

namespace Sushi
{
    [CreateAssetMenu(fileName = "FishSupplier", menuName = "Sushi/Sushi Fish Supplier")]
    public class FishSupplier : ScriptableObject
    {
        public int Id => id;
        [SerializeField] int id;

        public List<int> UnlockedProductIds => unlockedProductIds;
        [SerializeField] List<int> unlockedProductIds;

        [SerializeField] AssetBundleAssetReference iconRef;

        /// <summary>
        /// Every read of Icon calls LoadAsset on the reference.
        /// </summary>
        public Sprite Icon => iconRef.LoadAsset<Sprite>();

        /// <summary>
        /// For example, id 3 gives the key DLC_Sushi_Fisherman_3.
        /// </summary>
        public string NameLocId => $"DLC_Sushi_Fisherman_{id}";
        public string UnlockNotificationTextLocId => $"DLC_Sushi_Fisherman_Unlock_{id}";

        public string UnlockNotificationLongTextLocId => $"DLC_Sushi_Fisherman_UnlockLong_{id}";
    }
}

/*
 * Door that, when used for a parcel, empties every pending parcel. Goods for products with limited
 * supply go straight into the limited-product manager, and only the remaining goods are spawned as
 * a physical parcel box.
 */
using System.Collections.Generic;
using Parcel;

namespace Sushi
{
    public class SushiDoorParcelInteraction : CS.InteractableDoor.DoorParcelInteraction
    {
        /// <summary>
        /// Raised at most once per delivery, only when at least one limited product was added.
        /// </summary>
        public static event System.Action ParcelCausedSpawnersFill; 
        
        #region Parcels
        protected override int ParcelBoxID => 6007;
        protected override ParcelsManager ParcelsManager => Game.CurrentSushiGameService.Parcels;

        protected override void PerformInteraction(ParcelData parcel)
        {
            ReceiveItems();
        }
        #endregion

        private void ReceiveItems()
        {
            var allParcelElements = new List<ParcelElementData>();
            // Gathers the items of all pending parcels, not just the one passed to the
            // interaction, and marks each parcel as received.
            foreach (var data in ParcelsManager.PendingParcels)
            {
                allParcelElements.AddRange(data.ItemsInParcel);
                data.SetAsReceived();
            }

            MoveItemsToSpawners(allParcelElements);

            // The box is skipped when every item went to limited supply or the parcels were empty.
            if (allParcelElements.Count > 0)
            {
                SpawnParcelBox(allParcelElements);
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt leaves earlier indices valid. Only items of product type
        /// whose id is limited are consumed, with their full quantity; the rest stay in the list
        /// for the box.
        /// </summary>
        private void MoveItemsToSpawners(List<ParcelElementData> parcelElements)
        {
            bool parcelCausedSpawnersFill = false;
            
            for (var i = parcelElements.Count - 1; i >= 0; i--)
            {
                var element = parcelElements[i];

                if (element.PriceData.AssetBundleType == AssetBundleType.PRODUCTS && Game.CurrentSushiGameService.LimitedProductManager.IsProductLimited(element.PriceData.Id)) {
                    parcelCausedSpawnersFill = true;
                    Game.CurrentSushiGameService.LimitedProductManager.Add(element.PriceData.Id, element.Quantity);
                    parcelElements.RemoveAt(i);
                }
            }

            if (parcelCausedSpawnersFill) {
                ParcelCausedSpawnersFill?.Invoke();
            }
        }
    }
}

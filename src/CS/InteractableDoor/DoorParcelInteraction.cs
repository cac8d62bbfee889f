/*
 * A door through which parcels arrive. Using it (left click) while parcels are pending performs
 * the interaction with the first of them; SpawnParcelBox puts a box holding the given items in
 * front of the door.
 */
using System.Collections.Generic;
using System.Linq;
using Parcel;

namespace CS.InteractableDoor
{
    public abstract class DoorParcelInteraction : Clickable
    {
        protected abstract int ParcelBoxID { get; }

        protected abstract ParcelsManager ParcelsManager { get; }

        protected abstract void PerformInteraction(ParcelData parcel);

        public override void OnLeftClick()
        {
            ParcelData parcel = ParcelsManager.PendingParcels.FirstOrDefault();
            if (parcel != null)
                PerformInteraction(parcel);
        }

        protected void SpawnParcelBox(List<ParcelElementData> elements)
        {
            var box = Game.KitchenServices.ObjectsFactory.Spawn(ParcelBoxID, transform.position + transform.forward, transform.rotation);
            if (!box.TryGetComponent(out ParcelBox parcelBox))
                parcelBox = box.AddComponent<ParcelBox>();
            parcelBox.Items.AddRange(elements);
        }
    }
}

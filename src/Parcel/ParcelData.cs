/*
 * A parcel on its way to the door; it stays pending until it is marked received.
 */
using System.Collections.Generic;

namespace Parcel
{
    public class ParcelData
    {
        public List<ParcelElementData> ItemsInParcel { get; }

        public bool IsReceived { get; private set; }

        public ParcelData(List<ParcelElementData> itemsInParcel)
        {
            ItemsInParcel = itemsInParcel;
        }

        public void SetAsReceived()
        {
            IsReceived = true;
        }
    }
}

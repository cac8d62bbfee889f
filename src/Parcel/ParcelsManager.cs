/*
 * The parcels sent to the player; those not yet received are pending.
 */
using System.Collections.Generic;
using System.Linq;

namespace Parcel
{
    public class ParcelsManager
    {
        private readonly List<ParcelData> parcels = new List<ParcelData>();

        /// <summary>
        /// A copy, so parcels may be marked received while it is enumerated.
        /// </summary>
        public IEnumerable<ParcelData> PendingParcels => parcels.Where(x => !x.IsReceived).ToList();

        public void AddParcel(ParcelData parcel)
        {
            parcels.Add(parcel);
        }
    }
}

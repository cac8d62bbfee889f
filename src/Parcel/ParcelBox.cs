/*
 * The box a parcel arrives in, holding the parcel's items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Parcel
{
    public class ParcelBox : MonoBehaviour
    {
        public List<ParcelElementData> Items { get; } = new List<ParcelElementData>();
    }
}

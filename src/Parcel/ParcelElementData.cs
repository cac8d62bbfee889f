/*
 * One item of a parcel and how many of it.
 */
namespace Parcel
{
    public class ParcelElementData
    {
        public PriceData PriceData;
        public int Quantity;
    }
}

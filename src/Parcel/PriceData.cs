/*
 * What a parcel item is: its kind of asset and its id there (a product id for PRODUCTS).
 */
namespace Parcel
{
    public class PriceData
    {
        public AssetBundleType AssetBundleType;
        public int Id;
    }
}

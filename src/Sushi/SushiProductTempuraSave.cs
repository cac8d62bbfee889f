/*
 * Restores tempura state on load by pairing a product's GlobalId with its tempura data. After
 * load, it finds that product in the kitchen object container and pushes the data into its
 * SushiProductTempura. Binary saving is not used: BinaryData returns false, and the binary and
 * before-save hooks do nothing.
 */
namespace Sushi
{
    public class SushiProductTempuraSave : ISavePack
    {
        public int ownerProductGlobalId;
        public SushiProductTempuraData data;

        public SushiProductTempuraSave(int ownerProductGlobalId, SushiProductTempuraData data)
        {
            this.ownerProductGlobalId = ownerProductGlobalId;
            this.data = data;
        }

        public void AfterLoad()
        {
            // The null-conditional chain yields null when the kitchen services or the container is
            // absent. A missing product or a missing component both end the load without error.
            var ownerProduct = Game.KitchenServices?.ObjectContainer?.GetObject<ProductPart>(pp => pp.GlobalId == ownerProductGlobalId);
            if (ownerProduct == null)
            {
                return;
            }

            if (ownerProduct.TryGetComponent(out SushiProductTempura productTempura))
            {
                productTempura.SetFromSave(data);
            }
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(System.Collections.Generic.Dictionary<int, byte[]> data)
        {
        }

        public void BeforeSave()
        {
        }
    }
}

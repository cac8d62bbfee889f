/*
 * Captures a product's stats together with its tempura state and cut state as a JSON-serializable
 * record; SushiProductPart keeps a list of these as its attached products. SushiProductDataUtils
 * builds a record from a live ProductPart by checking which optional components it carries and
 * picking the matching constructor. Clone scales the stats by a ratio and copies the tempura data.
 */
using UnityEngine;

namespace Sushi
{
    [System.Serializable]
    public class SushiProductData
    {
        /// <summary>
        /// The setters are private, so the JsonProperty attributes mark them for Newtonsoft.Json to
        /// read and write.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public ProductPartStats ProductPartStats { get; private set; }

        [Newtonsoft.Json.JsonProperty]
        public SushiProductTempuraData TempuraData { get; private set; }
        
        [Newtonsoft.Json.JsonProperty]
        public bool IsCut { get; private set; }
        
        [Newtonsoft.Json.JsonProperty]
        public bool IsValidCut { get; private set; }

        public int ProductId => ProductPartStats.productID;
        public float Quantity => ProductPartStats.quantity;

        /// <summary>
        /// Every constructor that takes isValidCut marks the data as cut; the other constructors
        /// leave IsCut and IsValidCut false.
        /// </summary>
        public SushiProductData(ProductPartStats productPartStats, SushiProductTempuraData tempuraData, bool isValidCut)
        {
            ProductPartStats = productPartStats;
            TempuraData = tempuraData;
            IsCut = true;
            IsValidCut = isValidCut;
        }

        public SushiProductData(ProductPartStats productPartStats, bool isValidCut)
        {
            ProductPartStats = productPartStats;
            IsCut = true;
            IsValidCut = isValidCut;
            TempuraData = new SushiProductTempuraData();
        }

        public SushiProductData(ProductPartStats productPartStats, SushiProductTempuraData tempuraData)
        {
            ProductPartStats = productPartStats;
            TempuraData = tempuraData;
        }

        public SushiProductData(ProductPartStats productPartStats)
        {
            ProductPartStats = productPartStats;
            TempuraData = new SushiProductTempuraData();
        }
        
        /// <summary>
        /// Used by Clone to build a copy through its object initializer.
        /// </summary>
        SushiProductData()
        {
        }

        /// <summary>
        /// Only the stats are scaled by ratio; the tempura data is copied unchanged and both cut
        /// flags carry over. TempuraData must be non-null, which every public constructor ensures.
        /// </summary>
        public SushiProductData Clone(float ratio)
        {
            return new SushiProductData
            {
                ProductPartStats = ProductPartStats.Clone(ratio),
                TempuraData = TempuraData.Clone(),
                IsCut = IsCut,
                IsValidCut = IsValidCut
            };
        }
    }
    
    public static class SushiProductDataUtils
    {
        public static SushiProductData GetProductData(ProductPart productPart)
        {
            SushiProductTempura productTempura = productPart.GetComponent<SushiProductTempura>();
            SushiSlicedProductState sliceState = productPart.GetComponent<SushiSlicedProductState>();

            // The combined case is checked first, because each single-component branch would drop
            // the other component's state.
            if (productTempura != null && sliceState != null)
            {
                return new SushiProductData(productPart.stats, productTempura.CloneTempuraData(), sliceState.IsValid);
            }

            if (productTempura != null)
            {
                return new SushiProductData(productPart.stats, productTempura.CloneTempuraData());
            }

            if (sliceState != null)
            {
                return new SushiProductData(productPart.stats, sliceState.IsValid);
            }

            return new SushiProductData(productPart.stats);
        }
    }
}

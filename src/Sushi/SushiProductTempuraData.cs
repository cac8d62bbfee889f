/*
 * A plain serializable record of a product's flour, tempura and oil-drain state, shared by the
 * live component, the save packs and SushiProductData. Clone makes a member-wise copy, which
 * copies everything because all fields are value types.
 */
namespace Sushi
{
    [System.Serializable]
    public class SushiProductTempuraData
    {
        public bool hasFlour;
        public bool hasTempura;
        public bool hasCorrectTemperature;
        public bool isPerfect;
        public float oilDrainThermalFrying;
        public float oilDrainThermalDeepFrying;

        public SushiProductTempuraData Clone()
        {
            return (SushiProductTempuraData)MemberwiseClone();
        }
    }
}

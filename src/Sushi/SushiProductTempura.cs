/*
 * Tracks a product's coating and frying state: flour, tempura, whether it was fried at the correct
 * temperature, whether it came out perfect, and the two thermal readings taken when oil was
 * drained. The setters update the SushiProductTempuraData and raise FlourChanged, TempuraChanged
 * or OilDrained so that listeners such as SushiProductTempuraVisuals can refresh. The component
 * registers with the save manager in Awake and unregisters in OnDestroy. Its save pack stores the
 * owner's GlobalId with the data, and on load SetFromSave goes through SetData, which raises only
 * the events whose state changed.
 */
using System;
using WIUtils;
using UnityEngine;

namespace Sushi
{
    [RequireComponent(typeof(ProductPart))]
    public class SushiProductTempura : MonoBehaviour, ISaveable
    {
        [ReadOnly] public ProductPart owner;
        
        [ReadOnly] [SerializeField] SushiProductTempuraData data = new SushiProductTempuraData();

        public bool HasFlour => data.hasFlour;

        public bool HasTempura => data.hasTempura;

        public bool HasCorrectTemperature => data.hasCorrectTemperature;

        public bool IsPerfect => data.isPerfect;

        public float OilDrainThermalFrying => data.oilDrainThermalFrying;
        
        public float OilDrainThermalDeepFrying => data.oilDrainThermalDeepFrying;

        public bool SaveInDefaultSave => true;
        public int SavePriority => 502;

        public SushiProductTempuraData CloneTempuraData()
        {
            // Returns a copy, so the caller's data doesn't follow later changes made here.
            return data.Clone();
        }
        
        // Lifetime

        void Awake()
        {
            owner = GetComponent<ProductPart>();
            // Registration follows the owner lookup, so SaveYourself can read owner.GlobalId.
            Game.SaveLoadManager.RegisterToSave(this);
        }

        void OnDestroy()
        {
            Game.SaveLoadManager.UnregisterFromSave(this);
        }

        void Start()
        {
        }

        public event Action FlourChanged;

        public void SetHasFlour()
        {
            // Flour is only ever set here, never cleared, and the event fires even if flour was
            // already present.
            data.hasFlour = true;

            FlourChanged?.Invoke();
        }

        public event Action TempuraChanged;

        public void SetHasTempura(bool correctTemperature, bool isPerfect)
        {
            // All three flags are set together; listeners get a TempuraChanged with no arguments
            // and read the values back through the properties.
            data.hasTempura = true;
            data.isPerfect = isPerfect;
            data.hasCorrectTemperature = correctTemperature;

            TempuraChanged?.Invoke();
        }

        public event Action OilDrained;

        public void SetOilDrained(float currentThermalFrying, float currentThermalDeepFrying)
        {
            data.oilDrainThermalFrying = currentThermalFrying;
            data.oilDrainThermalDeepFrying = currentThermalDeepFrying;

            OilDrained?.Invoke();
        }

        public bool OilDrainTemperaturesDiffer(float currentThermalFrying, float currentThermalDeepFrying)
        {
            // Approximately tolerates float rounding, so 180 and 180.00001 count as equal. The
            // result is true if either reading differs.
            return !Mathf.Approximately(data.oilDrainThermalFrying, currentThermalFrying) || !Mathf.Approximately(data.oilDrainThermalDeepFrying, currentThermalDeepFrying);
        }

        public ISavePack SaveYourself()
        {
            // The pack holds the live data object, not a copy.
            return new SushiProductTempuraSave(owner.GlobalId, data);
        }

        public void SetData(SushiProductTempuraData newData)
        {
            // The differences are computed before the swap. A change in hasCorrectTemperature or
            // isPerfect alone raises no event, and the oil readings here are compared exactly,
            // unlike in OilDrainTemperaturesDiffer.
            bool flourChanged = newData.hasFlour != data.hasFlour;
            bool tempuraChanged = newData.hasTempura != data.hasTempura;
            bool oilDrainChanged = newData.oilDrainThermalFrying != data.oilDrainThermalFrying || newData.oilDrainThermalDeepFrying != data.oilDrainThermalDeepFrying;

            // The given object is kept by reference, not copied.
            data = newData;

            if (flourChanged)
            {
                FlourChanged?.Invoke();
            }

            if (tempuraChanged)
            {
                TempuraChanged?.Invoke();
            }

            if (oilDrainChanged)
            {
                OilDrained?.Invoke();
            }
        }

        public void SetFromSave(SushiProductTempuraData saveData)
        {
            SetData(saveData);
        }
    }
}

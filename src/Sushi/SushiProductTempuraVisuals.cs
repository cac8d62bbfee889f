/*
 * Switches a product's mesh and materials to match its coating: tempura takes priority over flour,
 * and an uncoated product keeps its current look. It subscribes to the owner's FlourChanged and
 * TempuraChanged in Start, unsubscribes in OnDestroy, and applies the current state once at start.
 */
using UnityEngine;

namespace Sushi
{
    public class SushiProductTempuraVisuals : MonoBehaviour
    {
        [SerializeField] BlendablePart productPart;
        [SerializeField] SushiProductTempura owner;

        [SerializeField] ConfigEntry inFlourPresentation;
        [SerializeField] ConfigEntry inTempuraPresentation;

        void Start()
        {
            owner.FlourChanged += UpdatePresentationOnDataChange;
            owner.TempuraChanged += UpdatePresentationOnDataChange;

            // The first pass sets materialOnly to true, so only materials are applied at start;
            // the mesh is swapped only on later flour or tempura changes.
            UpdatePresentation(true, out _);
        }

        void OnDestroy()
        {
            owner.FlourChanged -= UpdatePresentationOnDataChange;
            owner.TempuraChanged -= UpdatePresentationOnDataChange;
        }

        void UpdatePresentationOnDataChange()
        {
            UpdatePresentation(false, out _);
        }

        /// <summary>
        /// didUpdateMesh is true only when a non-null override mesh was applied. A null or empty
        /// material array leaves the current materials in place.
        /// </summary>
        public void UpdatePresentation(bool materialOnly, out bool didUpdateMesh)
        {
            didUpdateMesh = false;

            // An uncoated product returns false here, so nothing is reverted when the coating
            // flags are false.
            if (!TryGetVisualSetup(owner.HasTempura, owner.HasFlour, out var mesh, out var materials))
            {
                return;
            }

            if (!materialOnly && mesh != null)
            {
                didUpdateMesh = true;
                productPart.ChangeMesh(mesh);
            }
            
            if (materials != null && materials.Length > 0)
            {
                productPart.myRenderer.materials = materials;
            }
        }

        [System.Serializable]
        class ConfigEntry
        {
            public Mesh optionalMeshOverride;
            public Material[] materials;
        }

        public bool TryGetVisualSetup(bool hasTempura, bool hasFlour, out Mesh mesh, out Material[] materials)
        {
            // With both flour and tempura set, the tempura entry wins because it is checked first.
            if (hasTempura)
            {
                mesh = inTempuraPresentation.optionalMeshOverride;
                materials = inTempuraPresentation.materials;
                return true;
            }

            if (hasFlour)
            {
                mesh = inFlourPresentation.optionalMeshOverride;
                materials = inFlourPresentation.materials;
                return true;
            }

            mesh = null;
            materials = null;
            return false;
        }
    }
}

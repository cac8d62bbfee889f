/*
 * Ingredient part whose shown mesh steps through configured records as its quantity changes.
 * Refresh picks the record for the current quantity and pushes that mesh to the renderer, paint
 * data, mesh colliders and prediction colliders. It then fits the container trigger box to the
 * mesh bounds and rebuilds the part mesh and textures.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    public class BlobProductPart : ProductPart
    {
        /// <summary>
        /// One quantity threshold and the mesh used above it; records are expected in ascending
        /// quantity order.
        /// </summary>
        [System.Serializable]
        public class SetupRecord
        {
            [SerializeField]
            private float quantity;

            [SerializeField]
            private Mesh mesh;

            public float Quantity => quantity;
            public Mesh Mesh => mesh;
        }

        [Header("Blob")]
        [SerializeField]
        private BlobProductSettings settings;

        [SerializeField]
        private List<SetupRecord> setupRecords;

        [SerializeField]
        private List<MeshCollider> meshCollidersToUpdate;

        [SerializeField]
        private BoxCollider containerTriggerBoxCollider;

        [SerializeField]
        private PaintData paintData;

        /// <summary>
        /// -1 until the first Refresh applies a record; Refresh compares against it to skip work
        /// when the chosen record is unchanged.
        /// </summary>
        private int currentIndex = -1;

        public BlobProductSettings Settings => settings;
        public IReadOnlyList<SetupRecord> SetupRecords => setupRecords;
        public int CurrentSetupIndex => currentIndex;

        protected override void Start()
        {
            base.Start();

            Refresh();
        }

        /// <summary>
        /// Clicks are ignored while the owning container is at the checkout.
        /// </summary>
        public override void OnLeftClick()
        {
            if(Owner is Container container && container.containerInCheckout)
                return;
            base.OnLeftClick();
        }

        public void Refresh()
        {
            // Does nothing when there are no records or the chosen record is already shown, so
            // calling Refresh every time the quantity changes is cheap.
            if (!TryFindRecordIndexToUse(out int index) || index == currentIndex)
                return;

            currentIndex = index;

            var record = SetupRecords[currentIndex];

            if (meshFilter != null)
            {
                meshFilter.sharedMesh = record.Mesh;
            }
            else if (myRenderer is SkinnedMeshRenderer skinnedMeshRenderer)
            {
                skinnedMeshRenderer.sharedMesh = record.Mesh;
            }
            else
            {
                Debug.LogError("Missing mesh renderer!");
                return;
            }

            paintData.Mesh = record.Mesh;

            foreach (MeshCollider meshCollider in meshCollidersToUpdate)
            {
                meshCollider.sharedMesh = record.Mesh;
            }

            // Every prediction collider is cast to MeshCollider, so all of them must be mesh
            // colliders.
            foreach (Collider collider in PhysicsController.CPController.PredictionColliders)
            {
                ((MeshCollider)collider).sharedMesh = record.Mesh;
            }

            containerTriggerBoxCollider.center = record.Mesh.bounds.center;
            containerTriggerBoxCollider.size = record.Mesh.bounds.size;

            // Forces a fresh mesh instance before the part mesh is set up again, then textures and
            // bounds are recomputed for the new shape.
            createMeshInstance = true;
            SetupPartMesh();
            BlendTextures();
            UpdateBounds();
        }

        /// <summary>
        /// Chooses the last record whose Quantity is below the current quantity, falling back to
        /// record 0. For example, with thresholds 10, 20 and 30, a quantity of 25 picks index 1, 5
        /// picks index 0, and 40 picks index 2. It fails only when there are no records.
        /// </summary>
        private bool TryFindRecordIndexToUse(out int index)
        {
            index = SetupRecords.Count > 0 ? 0 : -1;

            for (int i = 0; i < SetupRecords.Count; i++)
            {
                if (stats.quantity <= SetupRecords[i].Quantity)
                    break;

                index = i;
            }

            return index != -1;
        }
    }
}

/*
 * Records whether a sliced piece was cut validly. When the piece is marked invalid, it swaps in a
 * jagged mesh, metallic and normal textures, and a tint.
 */
using UnityEngine;

namespace Sushi
{
    public class SushiSlicedProductState : MonoBehaviour
    {
        [SerializeField] ProductPart productPart;
        [SerializeField] MeshFilter meshFilter;
        [SerializeField] MeshRenderer meshRenderer;
        [SerializeField] Mesh jaggedMesh;
        [SerializeField] Color jaggedTint = Color.white;
        [SerializeField] Texture2D jaggedMetallicTexture; 
        [SerializeField] Texture2D jaggedNormalMapTexture;

        /// <summary>
        /// Pieces start valid, so a piece that is never marked keeps its normal look.
        /// </summary>
        public bool IsValid { get; private set; } = true;

        public void SetIsValid(bool valid)
        {
            IsValid = valid;
            if (!IsValid)
            {
                // The jagged look is applied only when the mesh filter, the jagged mesh and both
                // textures are assigned; otherwise only the flag changes. Marking the piece valid
                // again doesn't restore the normal visuals.
                if(meshFilter != null && jaggedMesh != null && jaggedMetallicTexture != null && jaggedNormalMapTexture != null)
                    SetJaggedVisuals();
            }
        }

        void SetJaggedVisuals()
        {
            productPart.ChangeMesh(jaggedMesh);
            // Reading material on the renderer gives that renderer its own material instance, so
            // these changes affect only this piece.
            meshRenderer.material.SetTexture(Shader.PropertyToID("_MetalicMap"), jaggedMetallicTexture);
            meshRenderer.material.SetTexture(Shader.PropertyToID("_NormalMap"), jaggedNormalMapTexture);
            meshRenderer.material.SetColor(Shader.PropertyToID("_Color"), jaggedTint);
        }
    }
}

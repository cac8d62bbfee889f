/*
 * A movable whose mesh can be swapped and whose textures are blended by a factor on its renderer.
 * With createMeshInstance set, the part gets its own copy of the shown mesh. The part's own mesh
 * colliders follow the shown mesh.
 */
using UnityEngine;

public class BlendablePart : Movable
{
    private static readonly int BlendId = Shader.PropertyToID("_Blend");

    public Renderer myRenderer;

    [SerializeField] protected MeshFilter meshFilter;

    [SerializeField] protected bool createMeshInstance;

    /// <summary>
    /// The mesh filter's mesh, or else the skinned renderer's.
    /// </summary>
    protected Mesh ShownMesh
    {
        get => meshFilter != null ? meshFilter.sharedMesh : (myRenderer as SkinnedMeshRenderer)?.sharedMesh;
        private set
        {
            if (meshFilter != null)
                meshFilter.sharedMesh = value;
            else if (myRenderer is SkinnedMeshRenderer skinnedMeshRenderer)
                skinnedMeshRenderer.sharedMesh = value;
        }
    }

    /// <summary>
    /// The texture blend factor, 0 to 1.
    /// </summary>
    protected virtual float BlendFactor => 0f;

    public void ChangeMesh(Mesh mesh)
    {
        ShownMesh = mesh;
        SetupPartMesh();
        UpdateBounds();
    }

    protected void SetupPartMesh()
    {
        Mesh mesh = ShownMesh;
        if (!createMeshInstance || mesh == null)
            return;

        createMeshInstance = false;
        ShownMesh = new Mesh { name = mesh.name + " Instance", bounds = mesh.bounds };
    }

    protected void BlendTextures()
    {
        var block = new MaterialPropertyBlock();
        myRenderer.GetPropertyBlock(block);
        block.SetFloat(BlendId, BlendFactor);
        myRenderer.SetPropertyBlock(block);
    }

    protected void UpdateBounds()
    {
        foreach (MeshCollider meshCollider in GetComponents<MeshCollider>())
            meshCollider.sharedMesh = ShownMesh;
    }
}

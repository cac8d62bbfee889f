/*
 * What paint on a product is drawn onto: the mesh currently shown.
 */
using UnityEngine;

[System.Serializable]
public class PaintData
{
    public Mesh Mesh { get; set; }
}

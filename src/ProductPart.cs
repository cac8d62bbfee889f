/*
 * A movable, clickable piece of a product with its stats, inside the container that holds it
 * (its owner). It is saved with its stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductPart : BlendablePart
{
    public ProductPartStats stats = new ProductPartStats();

    [SerializeField] private List<MovableDestination> possibleDestinations = new List<MovableDestination> { MovableDestination.Products };

    public int ID => stats.productID;

    public Container Owner => PhysicsController.ContainsTriggerContainer;

    public virtual List<MovableDestination> PossibleDestinations => possibleDestinations;

    protected override float BlendFactor => stats.thermalGoodness.value;

    protected virtual void Start()
    {
        SetupPartMesh();
    }

    public virtual void Update()
    {
    }

    public override ISavePack SaveYourself() => new ProductPartSave().Set(this);
}

/*
 * A movable, clickable piece of a product with its stats, inside the container that holds it
 * (its owner). It is saved with its stats. A loose part (not in the hand, nor in a container in the
 * hand) can be range-selected.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductPart : BlendablePart, IRangeMultiSelectable
{
    public ProductPartStats stats = new ProductPartStats();

    [SerializeField] private List<MovableDestination> possibleDestinations = new List<MovableDestination> { MovableDestination.Products };

    public int ID => stats.productID;

    public Container Owner => PhysicsController.ContainsTriggerContainer;

    public virtual List<MovableDestination> PossibleDestinations => possibleDestinations;

    private readonly List<Clickable> rangeOutlined = new List<Clickable>();

    private static KitchenInputService KitchenInput => (KitchenInputService)Game.KitchenServices.KitchenInput;

    public bool CanRangeMultiSelectStateWise(IMovable heldMovable = null) =>
        !KitchenInput.IsInPlayerHand(this) && !KitchenInput.IsInPlayerHand(Owner);

    public bool CanRangeMultiSelectTypeWise() => true;

    /// <summary>
    /// Hovered with a hover range above 0, the part also outlines and lists as range clickables the
    /// other loose parts within that range, of its product unless all types are hovered; the next
    /// hover change takes their outlines off again.
    /// </summary>
    public override void OnHover(bool hovered, bool instant, bool force = false)
    {
        base.OnHover(hovered, instant, force);
        foreach (Clickable c in rangeOutlined)
            if (c != null)
                c.ShowOutline(false, instant);
        rangeOutlined.Clear();
        if (!hovered || KitchenInput.hoverRange <= 0f)
            return;

        rangeOutlined.AddRange(FindObjectsOfType<ProductPart>().Where(x => x != this && (KitchenInput.HoverAllTypes || x.ID == ID)
            && Vector3.Distance(x.transform.position, transform.position) <= KitchenInput.hoverRange && x.CanRangeMultiSelectStateWise()));
        foreach (Clickable c in rangeOutlined)
            c.ShowOutline(true, instant);
        KitchenInput.hoveredRangeClickables.AddRange(rangeOutlined);
    }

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

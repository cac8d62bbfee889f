/*
 * Sushi products and parcels: the blob part, knife cut, product data, sushi piece, tempura, rice
 * blob mixing, sliced piece, parcels, and the rules they rest on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Parcel;
using Shelter;
using Sushi;
using UnityEngine;
using Xunit;
using static AssetBundleType;

/// <summary>
/// The sushi tests build their objects in code and wire inspector fields through Set. They then
/// click with the held tool and read back meshes, hints, slices, events and save and load results.
/// </summary>
public class ProductsParcelsTests : KitchenTest
{
    /// <summary>
    /// These assets serve as identity markers: the tests assert Same against them to see which
    /// mesh, texture or material ended up on an object.
    /// </summary>
    readonly Mesh jagged = Mesh("jagged", 1), flourMesh = Mesh("flour", 1), tempuraMesh = Mesh("tempura", 1);
    readonly Texture2D metal = new Texture2D(1, 1), normal = new Texture2D(1, 1);
    readonly Material flourMat = new Material(Shader.Find("S")), tempuraMat = new Material(Shader.Find("S"));

    // Fills inspector fields as a scene does; #i stands for a reference to refs[i].
    static void Set(Object target, string json, params Object[] refs) => JsonUtility.FromJsonOverwrite(
        Regex.Replace(json.Replace('\'', '"'), @"#(\d)", m => "{\"instanceID\":" + refs[m.Value[1] - '0'].GetInstanceID() + "}"), target);

    /// <summary>
    /// The bounds form a cube of side size. The blob tests read the trigger size back from it:
    /// record 1 uses size 2.
    /// </summary>
    static Mesh Mesh(string name, float size) => new Mesh { name = name, bounds = new Bounds(Vector3.zero, Vector3.one * size) };

    // A clickable object 1 m in front of the player's camera.
    static T Make<T>() where T : Component
    {
        var go = new GameObject { layer = 8 };
        go.transform.position = new Vector3(0f, 1.8f, 1f);
        // Uses the default collider size, so the clickable is a one-unit cube centred 1 m ahead of
        // the camera.
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Unlike a bare press and release, this runs a frame after the release too, so back-to-back
    /// clicks never overlap.
    /// </summary>
    static void Click()
    {
        EngineHost.Press("LeftClick");
        Frames(1);
        EngineHost.Release("LeftClick");
        Frames(1);
    }

    static IObjectsFactoryService Factory => Game.KitchenServices.ObjectsFactory;

    /// <summary>
    /// The hints are sorted so that assertions on several hints do not depend on the order they
    /// were registered in.
    /// </summary>
    static string[] Hints() => Game.Input.LeftClick.UIHints.OrderBy(x => x).ToArray();

    // Record i shows mesh "m<i>" of size i + 1.
    static BlobProductPart Blob<TRenderer>(params int[] thresholds) where TRenderer : Renderer
    {
        var blob = Make<BlobProductPart>();
        blob.myRenderer = blob.gameObject.AddComponent<TRenderer>();
        var trigger = blob.gameObject.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // Each record's quantity threshold and mesh reference is built as JSON text. #0 then wires
        // the trigger collider and #1 the MeshFilter. A MeshFilter is added in both cases, because
        // the argument is always evaluated, but it is only referenced for a MeshRenderer.
        var records = thresholds.Select((q, i) => "{'quantity':" + q + ",'mesh':{'instanceID':" + Mesh("m" + i, i + 1).GetInstanceID() + "}}");
        Set(blob, "{'containerTriggerBoxCollider':#0,'setupRecords':[" + string.Join(",", records) + "]"
            + (blob.myRenderer is MeshRenderer ? ",'meshFilter':#1}" : "}"), trigger, blob.gameObject.AddComponent<MeshFilter>());
        return blob;
    }

    // A container whose trigger takes in what lies at the clickable spot 1 m in front of the player.
    static T Owner<T>(bool holder) where T : Container
    {
        // Sits at the same spot as Make's clickables, so its trigger overlaps them. The holder
        // component is what lets a plain Container offer the fast cut in the cut-mode tests.
        var owner = new GameObject("Owner").AddComponent<T>();
        owner.transform.position = new Vector3(0f, 1.8f, 1f);
        owner.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        owner.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        owner.gameObject.AddComponent<ContextObjectData>();
        if (holder)
            owner.gameObject.AddComponent<SushiCutContextSetupHolder>();
        return owner;
    }

    // A knife in hand and a fish in front, to be cut into two slices along the line from the origin to it.
    SushiKnifeCuttableProductPart CutScene(int productId)
    {
        Player player = ShowKitchen();
        var knife = new GameObject("Knife").AddComponent<KnifeBetter>();
        knife.gameObject.AddComponent<ContextObjectData>();
        // The knife goes on the main spawn point, so the player holds it as the cutting tool.
        player.MainSpawnPoint.RegisterMovable(knife);
        // Both prefab ids build the same slice, so either id the cut asks for yields an
        // inspectable slice.
        Factory.RegisterPrefab(5004, Slice);
        Factory.RegisterPrefab(5005, Slice);
        var fish = Fish(productId, 1f);
        Frames(3);
        return fish;
    }

    static SushiKnifeCuttableProductPart Fish(int productId, float z)
    {
        var fish = Make<SushiKnifeCuttableProductPart>();
        fish.transform.position = new Vector3(0f, 1.8f, z);
        fish.stats.productID = productId;
        fish.stats.quantity = 1f;
        // The cut line runs from a fresh transform at the origin to the fish itself, in two
        // pieces. For the fish at (0, 1.8, 1) the midpoints of the pieces are at heights 0.45 and
        // 1.35. Rotating the fish 180 degrees about x points its y up-axis downward.
        Set(fish, "{'fastCuttingUpAxis':{'y':1},'cutLineDataCollection':[{'cutCount':2,'cutBeginPoint':#0,'cutEndPoint':#1}]}",
            new GameObject().transform, fish.transform);
        return fish;
    }

    GameObject Slice()
    {
        var go = new GameObject();
        var part = go.AddComponent<ProductPart>();
        var filter = go.AddComponent<MeshFilter>();
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = flourMat;
        Set(part, "{'meshFilter':#0}", filter);
        // The tint has only red and alpha at 1, which is why the jagged slices are expected to
        // carry Color.red.
        Set(go.AddComponent<SushiSlicedProductState>(), "{'productPart':#0,'meshFilter':#1,'meshRenderer':#2,'jaggedMesh':#3,"
            + "'jaggedMetallicTexture':#4,'jaggedNormalMapTexture':#5,'jaggedTint':{'r':1,'a':1}}", part, filter, renderer, jagged, metal, normal);
        return go;
    }

    static System.Text.StringBuilder Events(SushiProductTempura tempura)
    {
        // Appends F, T and O as the flour, tempura and oil-drained events fire, so one string
        // records both which events fired and in what order.
        var events = new System.Text.StringBuilder();
        tempura.FlourChanged += () => events.Append('F');
        tempura.TempuraChanged += () => events.Append('T');
        tempura.OilDrained += () => events.Append('O');
        return events;
    }

    static SushiSlicedProductState[] Slices() => Object.FindObjectsOfType<SushiSlicedProductState>();

    SushiProductTempura Tempura()
    {
        var part = Make<ProductPart>();
        var go = part.gameObject;
        Set(part, "{'meshFilter':#0,'myRenderer':#1}", go.AddComponent<MeshFilter>(), go.AddComponent<MeshRenderer>());
        var tempura = go.AddComponent<SushiProductTempura>();
        // The flour and tempura presentations each override the mesh and material, so a test can
        // tell the two states apart by reference alone.
        Set(go.AddComponent<SushiProductTempuraVisuals>(), "{'productPart':#0,'owner':#1,'inFlourPresentation':"
            + "{'optionalMeshOverride':#2,'materials':[#3]},'inTempuraPresentation':{'optionalMeshOverride':#4,'materials':[#5]}}",
            part, tempura, flourMesh, flourMat, tempuraMesh, tempuraMat);
        return tempura;
    }

    /// <summary>
    /// The thresholds are 10 and 20. A quantity of 15 picks record 0 and 25 picks record 1. The
    /// MeshFilter and the listed MeshCollider share the same instance, while the prediction
    /// collider gets the m1 asset itself. The second BoxCollider, the trigger, takes the record's
    /// size of 2. A plate in checkout blocks the pick-up. Moving the plate to the origin clears the
    /// blob's Owner.
    /// </summary>
    [Fact]
    public void BlobMeshFollowsQuantity()
    {
        Player player = ShowKitchen();
        var blob = Blob<MeshRenderer>(10, 20);
        var meshCollider = blob.gameObject.AddComponent<MeshCollider>();
        var prediction = new GameObject().AddComponent<MeshCollider>();
        blob.PhysicsController.CPController.PredictionColliders.Add(prediction);
        Set(blob, "{'meshCollidersToUpdate':[#0]}", meshCollider);
        blob.stats.quantity = 15f;
        Frames(2);
        var filter = blob.GetComponent<MeshFilter>();
        Assert.Equal("m0 Instance", filter.sharedMesh.name);

        blob.stats.quantity = 25f;
        blob.Refresh();
        Assert.Equal("m1 Instance", filter.sharedMesh.name);
        Assert.Same(filter.sharedMesh, meshCollider.sharedMesh);
        Assert.Equal("m1", prediction.sharedMesh.name);
        Assert.Equal(Vector3.one * 2f, blob.GetComponents<BoxCollider>()[1].size);

        var plate = Owner<Container>(false);
        plate.containerInCheckout = true;
        Click();
        Assert.Null(player.ActiveMovable);
        plate.containerInCheckout = false;
        Click();
        Assert.Same(blob, player.ActiveMovable);
        plate.transform.position = Vector3.zero;
        Frames(1);
        Assert.Null(blob.Owner);
    }

    /// <summary>
    /// The worked cases are: 5 lies below every threshold and falls back to 0. Both 20 and 10 stay
    /// at 0, because reaching a threshold exactly does not pass it. 20.5 gives 1 and 31 gives 2.
    /// </summary>
    [Fact]
    public void BlobRecordIsTheLastThresholdBelowQuantity()
    {
        var blob = Blob<SkinnedMeshRenderer>(10, 20, 30);
        foreach (var (quantity, index) in new[] { (5f, 0), (20f, 0), (20.5f, 1), (31f, 2), (10f, 0) })
        {
            blob.stats.quantity = quantity;
            blob.Refresh();
            Assert.Equal(index, blob.CurrentSetupIndex);
            Assert.Equal("m" + index + " Instance", ((SkinnedMeshRenderer)blob.myRenderer).sharedMesh.name);
        }
    }

    /// <summary>
    /// The fish at 1 is destroyed (a destroyed object tests false) and the one at 1.3 remains. The
    /// two slices, sorted by z, sit at heights 45 and 135 hundredths. Each is valid and keeps
    /// product 4 with half of the quantity of 1.
    /// </summary>
    [Fact]
    public void KnifeCutsFishOnBoardIntoSlices()
    {
        Owner<FishCuttingBoard>(false);
        var back = Fish(4, 1.3f);
        var fish = CutScene(4);
        Assert.Equal(new[] { "DLC_Sushi_cut" }, Hints());
        Click();
        Assert.False(fish);
        Assert.True(back);
        var slices = Slices().OrderBy(x => x.transform.position.z).ToArray();
        Assert.Equal(new[] { 45f, 135f }, slices.Select(x => Mathf.Round(x.transform.position.y * 100f)));
        Assert.All(slices, x => Assert.True(x.IsValid && x.GetComponent<ProductPart>().stats is { productID: 4, quantity: 0.5f }));
    }

    /// <summary>
    /// Product 4 on a container with a holder gets no hint, and a click leaves it uncut, while
    /// product 5 offers the fast cut. Adding a plain Container removes the hint.
    /// </summary>
    [Fact]
    public void CutModeFollowsConfigurationToolAndOwner()
    {
        Owner<Container>(true);
        var fish = CutScene(4);
        Assert.Empty(Hints());
        Click();
        Assert.True(fish);

        fish.stats.productID = 5;
        Frames(1);
        Assert.Equal(new[] { "DLC_Sushi_fastCut" }, Hints());
        Owner<Container>(false);
        Frames(1);
        Assert.Empty(Hints());

        // On a board with a holder both apply: the standard cut wins, valid though upside down.
        Owner<FishCuttingBoard>(true);
        fish.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
        Frames(1);
        Assert.Equal(new[] { "DLC_Sushi_cut", "DLC_Sushi_fastCut" }, Hints());
        Click();
        Assert.Equal(2, Slices().Count(x => x.IsValid));
        Assert.False(fish);
    }

    /// <summary>
    /// Fast-cutting product 5 while it is upside down gives two invalid slices. Their material
    /// takes the jagged metallic map, the normal map and the tint.
    /// </summary>
    [Fact]
    public void FastCutUpsideDownGivesJaggedSlices()
    {
        Owner<Container>(true);
        var fish = CutScene(5);
        fish.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
        Click();
        var slices = Slices();
        Assert.Equal(2, slices.Length);
        foreach (var slice in slices)
        {
            Assert.False(slice.IsValid);
            Assert.Same(jagged, slice.GetComponent<MeshFilter>().sharedMesh);
            var material = slice.GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Same(metal, material.GetTexture("_MetalicMap"));
            Assert.Same(normal, material.GetTexture("_NormalMap"));
            Assert.Equal(Color.red, material.GetColor("_Color"));
        }
    }

    /// <summary>
    /// The data is captured before SetHasFlour, so both the original and the half-quantity clone
    /// still show no flour. Clone(0.5) halves the quantity from 2 to 1. After the tempura component
    /// is destroyed, the cut state is still read but hasTempura becomes false.
    /// </summary>
    [Fact]
    public void ProductDataCapturesTempuraAndCutAndClones()
    {
        var part = new GameObject().AddComponent<ProductPart>();
        part.stats = new ProductPartStats { productID = 5, quantity = 2f };
        var tempura = part.gameObject.AddComponent<SushiProductTempura>();
        var slice = part.gameObject.AddComponent<SushiSlicedProductState>();
        tempura.SetHasTempura(true, false);
        slice.SetIsValid(false);
        var data = SushiProductDataUtils.GetProductData(part);
        tempura.SetHasFlour();
        var half = data.Clone(0.5f);
        foreach (var d in new[] { data, half })
            Assert.True(d is { ProductId: 5, IsCut: true, IsValidCut: false, TempuraData: { hasTempura: true, hasCorrectTemperature: true, hasFlour: false } });
        Assert.Equal(1f, half.Quantity);

        Object.DestroyImmediate(tempura);
        Assert.True(SushiProductDataUtils.GetProductData(part) is { IsCut: true, IsValidCut: false, TempuraData.hasTempura: false });
    }

    /// <summary>
    /// The plate in checkout blocks picking the piece up both before and after a quick load. The
    /// loaded piece, found again by GlobalId, keeps its attached product. The single thermal area
    /// of 0.8 reads back as a thermalGoodness value of 0.8.
    /// </summary>
    [Fact]
    public void SushiPieceKeepsIngredientsThroughSaveAndLoad()
    {
        Player player = ShowKitchen();
        KitchenScene.BuildSushi();
        Factory.RegisterPrefab(7001, () => Make<SushiProductPart>().gameObject);
        var piece = Make<SushiProductPart>();
        piece.PrefabId = 7001;
        var fish = new ProductPartStats { productID = 5, quantity = 0.5f };
        fish.thermalGoodness.areas.Add(0.8f);
        piece.AddAttachedProduct(new SushiProductData(fish, new SushiProductTempuraData { hasTempura = true }, false));
        var plate = Owner<SushiPlateContainer>(false);
        plate.containerInCheckout = true;
        Frames(2);
        Click();
        Assert.Null(player.ActiveMovable);

        Game.SaveLoadManager.QuickSave();
        int id = piece.GlobalId;
        Object.Destroy(piece.gameObject);
        Frames(1);
        Assert.True(Game.SaveLoadManager.QuickLoad());
        var loaded = Game.KitchenServices.ObjectContainer.GetObject<SushiProductPart>(x => x.GlobalId == id);
        Assert.True(Assert.Single(loaded.AttachedProducts) is { ProductId: 5, IsCut: true, IsValidCut: false, Quantity: 0.5f, TempuraData.hasTempura: true });
        Assert.Equal(0.8f, loaded.AttachedProducts[0].ProductPartStats.thermalGoodness.value);
        Frames(2);
        Click();
        Assert.Null(player.ActiveMovable);
        plate.containerInCheckout = false;
        Click();
        Assert.Same(loaded, player.ActiveMovable);
    }

    /// <summary>
    /// Flour, then tempura, then oil draining fire F, T and O in that order and swap the mesh and
    /// material each time. The second argument of SetOilDrained, 180, becomes
    /// OilDrainThermalDeepFrying.
    /// </summary>
    [Fact]
    public void TempuraStateDrivesEventsAndVisuals()
    {
        var tempura = Tempura();
        var events = Events(tempura);
        Frames(1);
        tempura.SetHasFlour();
        Assert.Same(flourMesh, tempura.GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(flourMat, tempura.owner.myRenderer.sharedMaterial);
        tempura.SetHasTempura(true, true);
        Assert.Same(tempuraMesh, tempura.GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(tempuraMat, tempura.owner.myRenderer.sharedMaterial);
        tempura.SetOilDrained(170f, 180f);
        Assert.Equal("FTO", events.ToString());
        Assert.True(tempura is { HasCorrectTemperature: true, IsPerfect: true, OilDrainThermalDeepFrying: 180f });
    }

    /// <summary>
    /// The save holds flour only. Loading after tempura and oil have changed raises T and O but not
    /// F, and the material goes back to flour. A second load, with nothing now differing, raises no
    /// further events.
    /// </summary>
    [Fact]
    public void TempuraStateSurvivesLoadRaisingOnlyChangedEvents()
    {
        ShowKitchen();
        KitchenScene.BuildSushi();
        var tempura = Tempura();
        Frames(1);
        tempura.SetHasFlour();
        Game.SaveLoadManager.QuickSave();
        tempura.SetHasTempura(false, false);
        tempura.SetOilDrained(1f, 2f);
        var events = Events(tempura);
        Game.SaveLoadManager.QuickLoad();
        Assert.Equal("TO", events.ToString());
        Assert.False(tempura.HasTempura);
        Assert.Same(flourMat, tempura.owner.myRenderer.sharedMaterial);
        Game.SaveLoadManager.QuickLoad();
        Assert.Equal("TO", events.ToString());
    }

    /// <summary>
    /// The thresholds are 0, 1 and 2. A quantity of 1.5 picks record 1 and so the second clip. Its
    /// 0.1 s length has ended within six frames. A quantity of 0.5 picks record 0 and the first
    /// clip.
    /// </summary>
    [Fact]
    public void RiceMixingPlaysClipOfSetupIndex()
    {
        var blob = Blob<SkinnedMeshRenderer>(0, 1, 2);
        var animator = blob.gameObject.AddComponent<SimpleAnimator>();
        var rice = blob.gameObject.AddComponent<SushiRiceBlob>();
        AnimationClip first = new AnimationClip { length = 0.1f }, second = new AnimationClip { length = 0.1f };
        Set(rice, "{'blobProductPart':#0,'simpleAnimator':#1,'mixingClips':[#2,#3]}", blob, animator, first, second);
        blob.stats.quantity = 1.5f;
        Frames(1);
        rice.PlayMixing();
        Assert.Same(second, animator.CurrentClip);
        Assert.True(animator.IsPlaying);
        Frames(6);
        Assert.False(animator.IsPlaying);

        blob.stats.quantity = 0.5f;
        blob.Refresh();
        rice.PlayMixing();
        Assert.Same(first, animator.CurrentClip);
    }

    /// <summary>
    /// Across the two parcels, product 7 arrives as 3 and 2. It goes to the limited products as 5
    /// rather than into the box, which gets the rest. One click clears every pending parcel and
    /// fires the fill event once. A later parcel of 4 raises the total to 9. The extra click adds
    /// neither a box nor a fill. The handler is removed at the end because the event is static.
    /// </summary>
    [Fact]
    public void DoorReceivesPendingParcels()
    {
        ShowKitchen();
        Factory.RegisterPrefab(6007, () => new GameObject("ParcelBox"));
        Make<SushiDoorParcelInteraction>();
        var parcels = Game.CurrentSushiGameService.Parcels;
        ParcelData Parcel(params (AssetBundleType type, int id, int quantity)[] items) => new ParcelData(items.Select(x =>
            new ParcelElementData { PriceData = new PriceData { AssetBundleType = x.type, Id = x.id }, Quantity = x.quantity }).ToList());
        parcels.AddParcel(Parcel((PRODUCTS, 7, 3), (PRODUCTS, 1, 2)));
        parcels.AddParcel(Parcel((PRODUCTS, 7, 2), (TOOLS, 7, 1)));
        var limited = Game.CurrentSushiGameService.LimitedProductManager;
        int fills = 0;
        System.Action fill = () => fills++;
        SushiDoorParcelInteraction.ParcelCausedSpawnersFill += fill;
        Frames(2);
        Click();
        Assert.Empty(parcels.PendingParcels);
        Assert.Equal(5, limited.GetQuantity(7));
        Assert.Equal(1, fills);
        var box = Assert.Single(Object.FindObjectsOfType<ParcelBox>());
        Assert.Equal(new[] { (PRODUCTS, 1, 2), (TOOLS, 7, 1) },
            box.Items.Select(x => (x.PriceData.AssetBundleType, x.PriceData.Id, x.Quantity)));

        parcels.AddParcel(Parcel((PRODUCTS, 7, 4)));
        Click();
        Click();
        Assert.Single(Object.FindObjectsOfType<ParcelBox>());
        Assert.Equal(9, limited.GetQuantity(7));
        Assert.Equal(2, fills);
        SushiDoorParcelInteraction.ParcelCausedSpawnersFill -= fill;
    }
}

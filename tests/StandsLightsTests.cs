/*
 * Work stands, lights and scene parts: J18 to J27, and the rules they rest on.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StandsLightsTests : KitchenTest
{
    private MicrowaveStand mw;

    /// <summary>
    /// The kitchen with a microwave whose switches and door stand around the player at eye height.
    /// </summary>
    private void ShowMicrowave()
    {
        ShowKitchen();
        var root = new GameObject("Microwave");
        root.SetActive(false);
        mw = root.AddComponent<MicrowaveStand>();
        mw.timeSwitch = Part<Switch>(root, 0f);
        mw.powerSwitch = Part<Switch>(root, 30f);
        JsonUtility.FromJsonOverwrite("{\"modesCount\":3}", mw.powerSwitch);
        mw.stopSwitch = Part<Switch>(root, 60f);
        mw.door = Part<Door>(root, -30f);
        mw.DoorDestruction = mw.door.gameObject.AddComponent<DoorDestruction>();
        var spare = Part<Door>(root, -30f);
        spare.gameObject.AddComponent<DoorDestruction>();
        spare.gameObject.SetActive(false);
        mw.DoorDestruction.replacementDoor = spare.gameObject;
        mw.plate = new GameObject("Plate").AddComponent<Rigidbody>();
        mw.plate.isKinematic = true;
        mw.timeText = Part<Text>(root, 180f);
        mw.globalTimeText = Part<Text>(root, 180f);
        mw.loText = Part<Text>(root, 180f);
        mw.medText = Part<Text>(root, 180f);
        mw.hiText = Part<Text>(root, 180f);
        mw.doorText = Part<Text>(root, 180f);
        mw.baseRenderer = root.AddComponent<MeshRenderer>();
        mw.baseRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        mw.timeAdd = 30f;
        mw.timeMax = 60f;
        mw.rotateSpeed = 90f;
        root.SetActive(true);
        Frames(2);
    }

    private static T Part<T>(GameObject root, float yaw) where T : Component
    {
        var go = new GameObject(typeof(T).Name) { layer = 8 };
        go.transform.SetParent(root.transform, false);
        go.transform.position = new Vector3(MathF.Sin(yaw * Mathf.Deg2Rad), 1.5f, MathF.Cos(yaw * Mathf.Deg2Rad));
        go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 0.2f);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Turns the view onto the target with the mouse, then left-clicks it.
    /// </summary>
    private static void Click(Component target)
    {
        Transform view = Camera.main.transform;
        Vector3 to = target.transform.position - view.position;
        float yaw = MathF.Atan2(to.x, to.z) * Mathf.Rad2Deg - view.eulerAngles.y;
        yaw -= 360f * MathF.Round(yaw / 360f);
        EngineHost.SetAxis("Mouse X", yaw / 2f);
        Frames(1);
        EngineHost.SetAxis("Mouse X", 0f);
        EngineHost.Press("LeftClick");
        Frames(1);
        EngineHost.Release("LeftClick");
    }

    private string[] Sounds() =>
        MasterAudio.GetAllPlayingVariationsOfTransform(mw.transform).Select(v => v.VariationName).ToArray();

    private float Emission => mw.baseRenderer.sharedMaterial.GetFloat("_EmissionToggle");

    [Fact]
    public void J18_MicrowaveCountsDownAndHeats()
    {
        ShowMicrowave();
        Assert.Equal("08:00", mw.globalTimeText.text);
        Click(mw.powerSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.True(mw.Active);
        Assert.Equal(2f, mw.Heat);
        Assert.Equal(new[] { "Microwave_Running_Loop" }, Sounds());
        Assert.Equal(1f, Emission);
        Frames(100);
        Assert.Equal("00:28", mw.timeText.text);
        Assert.Equal(Color.red, mw.medText.color);
        Assert.Equal(Color.white, mw.loText.color);
        Assert.True(mw.plate.rotation.eulerAngles.y > 10f);
        Assert.Equal("08:02", mw.globalTimeText.text);
        Frames(1400);
        Assert.Equal("00:00", mw.timeText.text);
        Assert.Equal(0f, mw.Heat);
        Assert.Equal(0f, Emission);
        Assert.Equal(new[] { "Microwave_End_Running" }, Sounds());
        Frames(10);
        Assert.NotEqual(Color.white, mw.timeText.color);
    }

    [Fact]
    public void MicrowaveCapsTimeStopsWithoutBlinkAndKeepsTimeOverSave()
    {
        ShowMicrowave();
        KitchenScene.BuildSushi();
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.Equal("01:00", mw.timeText.text);
        Click(mw.door);
        Frames(20);
        Assert.Equal(0f, mw.Heat);
        Assert.Equal(0f, Emission);
        Assert.Empty(Sounds());
        Assert.Equal(Color.white, mw.timeText.color);
        Assert.Equal("door op.", mw.doorText.text);
        Click(mw.door);
        Frames(1);
        Assert.Equal(1f, mw.Heat);
        EngineHost.Press("Quicksave");
        Frames(1);
        EngineHost.Release("Quicksave");
        Frames(100);
        Click(mw.stopSwitch);
        Frames(20);
        Assert.Equal("00:00", mw.timeText.text);
        Assert.Empty(Sounds());
        Assert.Equal(Color.white, mw.timeText.color);
        Assert.True(Game.SaveLoadManager.QuickLoad());
        Frames(1);
        Assert.Equal("01:00", mw.timeText.text);
        Assert.Equal(new[] { "Microwave_Running_Loop" }, Sounds());

        Door broken = mw.door;
        mw.DoorDestruction.DestroyDoor();
        Frames(1);
        Assert.False(broken);
        Assert.Empty(Sounds());
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.True(mw.Active);
        Click(mw.door);
        Frames(1);
        Assert.False(mw.Active);
        Assert.Equal(0f, mw.Heat);
    }
}

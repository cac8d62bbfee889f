/*
 * Breaks a door: the replacement door takes its place, onDoorDestroy gets the replacement's object
 * and the broken door is destroyed.
 */
using System;
using UnityEngine;

public class DoorDestruction : MonoBehaviour
{
    public GameObject replacementDoor;

    public Action<GameObject> onDoorDestroy;

    public void DestroyDoor()
    {
        replacementDoor.SetActive(true);
        onDoorDestroy?.Invoke(replacementDoor);
        Destroy(gameObject);
    }
}

/*
 * Forwards Unity's per-frame Update to the callback given to Initialize, and does nothing before
 * that.
 */
using UnityEngine;

public class KitchenInputServiceUpdater : MonoBehaviour
{
    private System.Action updateFunction;

    public void Initialize(System.Action updateFunction)
    {
        this.updateFunction = updateFunction;
    }

    private void Update()
    {
        updateFunction?.Invoke();
    }
}

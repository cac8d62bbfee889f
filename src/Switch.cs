/*
 * A clickable knob or button that steps through its modes; each click moves to the next mode,
 * wrapping around, and raises OnSwitchMode with the new mode and then OnClick.
 */
using System;
using UnityEngine;

public class Switch : Clickable
{
    public int Mode;

    [SerializeField] private int modesCount = 2;

    public event Action<int> OnSwitchMode;
    public event Action OnClick;

    public override void OnLeftClick()
    {
        Mode = (Mode + 1) % modesCount;
        OnSwitchMode?.Invoke(Mode);
        OnClick?.Invoke();
    }
}

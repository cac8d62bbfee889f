/*
 * Base of everything the cursor can hover or click. Hovering switches the outline on and off; the
 * click, hold (with Shift) and scroll handlers do nothing unless a subclass overrides them. An
 * optional hc handler gets each click first.
 */
using UnityEngine;

public class Clickable : MonoBehaviour
{
    public ClickHandler hc;

    public bool RaycastDisabled;

    public bool IsHovered { get; private set; }

    public bool OutlineShown { get; private set; }

    /// <summary>
    /// instant skips the outline's fade; force re-applies a state that has not changed.
    /// </summary>
    public virtual void OnHover(bool hovered, bool instant, bool force = false)
    {
        IsHovered = hovered;
        ShowOutline(hovered, instant);
    }

    public virtual void ShowOutline(bool show, bool instant)
    {
        OutlineShown = show;
    }

    public virtual void OnLeftClick()
    {
    }

    public virtual void OnRightClick()
    {
    }

    /// <summary>
    /// True when the hold was handled; otherwise the caller falls back to the click.
    /// </summary>
    public virtual bool OnLeftHold() => false;

    public virtual bool OnRightHold() => false;

    /// <summary>
    /// True when the clickable consumed the scroll.
    /// </summary>
    public virtual bool OnScroll(bool next) => false;
}

/*
 * A handler that gets a clickable's clicks before the clickable does; true means handled.
 */
using UnityEngine;

public class ClickHandler : MonoBehaviour
{
    public virtual bool OnLeftClick() => false;

    public virtual bool OnRightClick() => false;
}

/*
 * Base of the perks the skill system holds; a perk acts only once unlocked.
 */
using UnityEngine;

public abstract class Perk : ScriptableObject
{
    public bool IsUnlock;

    public virtual bool CanUsePerk() => IsUnlock;
}

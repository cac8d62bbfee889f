/*
 * Holds the perks read from the configuration and finds them by type.
 */
using System.Collections.Generic;
using System.Linq;

public static class SkillSystem
{
    private static List<Perk> perks = new List<Perk>();

    public static void Initialize(IEnumerable<Perk> configuredPerks)
    {
        perks = configuredPerks.ToList();
    }

    /// <summary>
    /// False when no perk of type T is configured.
    /// </summary>
    public static bool TryGetPerkStatic<T>(out T perk) where T : Perk
    {
        perk = perks.OfType<T>().FirstOrDefault();
        return perk != null;
    }

    /// <summary>
    /// True only when the perk of type T exists and is unlocked.
    /// </summary>
    public static bool TryGetPerkUnlockedStatic<T>(out T perk) where T : Perk
    {
        return TryGetPerkStatic(out perk) && perk.IsUnlock;
    }
}

/*
 * Perk that speeds up walking and lets the run key toggle running.
 */
namespace CS.Skills
{
    public class QuickSteps : Perk
    {
    }
}

/*
 * Runs context actions between two objects, such as a knife and the board it cuts on.
 * IsUseContextControll is true while such an action is in progress.
 */
using System.Collections.Generic;

public class ContextStrategyController : LanleTix.Singleton<ContextStrategyController>
{
    public bool IsUseContextControll;

    private readonly List<ContextStrategy> strategies = new List<ContextStrategy> { new Sushi.SushiCutStrategy() };

    /// <summary>
    /// Runs the given context's strategy, or else the first one that fits the two objects; nothing
    /// when none does.
    /// </summary>
    public void Execute(ContextObjectData attacker, ContextObjectData target, ContextStrategy context = null)
    {
        ContextStrategy strategy = context ?? strategies.Find(x => x.Fits(attacker, target));
        if (strategy == null)
            return;

        IsUseContextControll = true;
        strategy.Execute(attacker, target);
        IsUseContextControll = false;
    }
}

/*
 * A context action between an attacking object and a target, such as a knife cutting on a board.
 * Fits tells whether the action is the one for these two objects; one that is only run when
 * asked for by name keeps the default, false.
 */
public abstract class ContextStrategy
{
    public virtual bool Fits(ContextObjectData attacker, ContextObjectData target) => false;

    public abstract void Execute(ContextObjectData attacker, ContextObjectData target);
}

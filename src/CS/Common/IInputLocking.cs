/*
 * A stand that blocks clicks while the player is locked into it.
 */
namespace CS.Common
{
    public interface IInputLocking
    {
    }
}

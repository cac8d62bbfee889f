/*
 * Flags of the game's special states.
 */
namespace MelteNix.Models
{
    [System.Flags]
    public enum GameState
    {
        None = 0,
        SuperhotMode = 1
    }
}

/*
 * Global game state: whether a game is running or paused, sandbox mode and the state flags.
 */
using MelteNix.Models;

public class GameManager : WIUtils.Singleton<GameManager>
{
    public static bool DuringGame { get; set; }

    public static bool Paused { get; set; }

    public bool IsSandboxMode;

    public GameState State;

    public bool GameStateHasFlag(GameState flag) => (State & flag) == flag;
}

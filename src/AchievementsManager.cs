/*
 * Receives achievement events; the Run event marks that the player has started running.
 */
public class AchievementsManager : WIUtils.Singleton<AchievementsManager>
{
    public enum Action
    {
        Run
    }

    public bool isRunning;

    public void ExecuteEvent(Action action, object data)
    {
        if (action == Action.Run)
            isRunning = true;
    }
}

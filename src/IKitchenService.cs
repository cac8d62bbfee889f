/*
 * A kitchen service told when the kitchen scene is loaded, shown and left.
 */
public interface IKitchenService
{
    void HandleLeavingKitchenGame();

    void HandleKitchenSceneLoaded();

    void HandleKitchenSceneShown();
}

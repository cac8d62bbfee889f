/*
 * The game's start and shared services: J1 start, J2 quick save and load, J3 JSON objects.
 */
using System.Collections.Generic;
using Initialization;
using Xunit;

public class CoreTests : KitchenTest
{
    private class RecordingService : KitchenService
    {
        public readonly List<string> calls;
        private readonly string name;

        public RecordingService(string name, List<string> calls)
        {
            this.name = name;
            this.calls = calls;
        }

        public override void HandleKitchenSceneLoaded() => calls.Add(name);
    }

    [Fact]
    public void J1_StartInitializesEveryService()
    {
        Assert.True(Game.Initialized);
        Assert.True(Game.Configurations.Initialized);
        Assert.True(Game.KitchenServices.Initialized);
        Assert.True(Game.KitchenServices.KitchenInput.Initialized);
        Assert.True(Game.CurrentSushiGameService.Initialized);
        Assert.True(Game.CurrentSushiGameService.Orders.Initialized);
        Assert.Equal(0.5f, Game.KitchenServices.KitchenInput.maxHoverRange);
        Assert.True(SkillSystem.TryGetPerkStatic(out CS.Skills.QuickSteps _));
    }
}

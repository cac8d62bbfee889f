/*
 * Sushi progression: experience and levels, gacha, progression integrity, catalogue data, and the
 * rules they rest on, on the configuration in src/Data/Sushi.
 */
using System.Collections.Generic;
using System.Linq;
using Sushi;
using Xunit;

/// <summary>
/// Every member below is expression-bodied, so each access re-reads Game.CurrentSushiGameService,
/// and the helpers follow whatever service is current after setup or a quick load.
/// </summary>
public class ProgressionTests : KitchenTest
{
    private static SushiGameService Service => Game.CurrentSushiGameService;
    private static SushiPlayerStats Stats => Service.PlayerStats;
    private static SushiRecipesManager Recipes => Service.Recipes;

    private static void UnlockPerk<T>() where T : Perk
    {
        // The boolean result is not checked, so this relies on the perk type being registered with
        // the skill system.
        SkillSystem.TryGetPerkStatic(out T perk);
        perk.IsUnlock = true;
    }

    /// <summary>
    /// The sushi scene is there, so the orders' after-load check finds its customers.
    /// </summary>
    private static void ShowSushi()
    {
        KitchenScene.BuildSushi();
        Frames(1);
    }

    [Fact]
    public void ExperienceLevelsUpWithRewardsAndIsSaved()
    {
        ShowSushi();
        var events = new List<string>();
        // Each handler appends a tag, so the list records both which progression events fire and
        // the order in which they fire.
        Stats.PerkPointsChanged += () => events.Add("perk");
        Stats.BeltAwarded += x => events.Add(x.ToString());
        Stats.SupplierUnlocked += x => events.Add("supplier" + x.Id);
        Stats.LevelGained += x => events.Add("level" + x);
        UnlockPerk<FastLearner>();
        // 80 × 1.25 = 100, exactly the requirement of level 1, which is why AccumulatedExp is 0
        // afterwards.
        Stats.GrantDishExp(80); // 25 % more: the 100 of level 1
        // The perk point is announced before the belt and the supplier, and LevelGained comes
        // last.
        Assert.Equal(new[] { "perk", "White", "supplier1", "level1" }, events);
        Assert.Equal((1, 100, 0, 1, 5, MasteryBelt.White),
            (Stats.CurrentLevel, Stats.TotalExp, Stats.AccumulatedExp, Stats.PerkPoints, Stats.GachaPoints, Stats.AchievedBelt));
        // Level 1 opens products 4 and 6 but not 5, which belongs to supplier 2 (see the catalogue
        // check below).
        Assert.True(ProductsManager.Me.IsUnlocked(4) && ProductsManager.Me.IsUnlocked(6) && !ProductsManager.Me.IsUnlocked(5));
        Assert.True(Stats.IsSupplierUnlocked(1) && !Stats.IsSupplierUnlocked(2));

        // The coins are set before the save, so the load below shows that the guaranteed-prize
        // counter is part of the save.
        Stats.GuaranteedPrizeAccumulatedCoins = 30;
        Game.SaveLoadManager.QuickSave();
        // At level 1, 170 exp covers the 150 needed for level 2, and the coins are then cleared;
        // the quick load must undo both.
        Stats.AddExp(170);
        Stats.GuaranteedPrizeAccumulatedCoins = 0;
        Assert.Equal(2, Stats.CurrentLevel);
        Game.SaveLoadManager.QuickLoad();
        Assert.Equal((1, 100, 0, 1, 5, MasteryBelt.White, 30), (Stats.CurrentLevel, Stats.TotalExp,
            Stats.AccumulatedExp, Stats.PerkPoints, Stats.GachaPoints, Stats.AchievedBelt, Stats.GuaranteedPrizeAccumulatedCoins));
    }

    [Fact]
    public void LevelUpsChainToTheLastLevelAndSandboxChangesNothing()
    {
        // In sandbox mode the exp and perk grants leave the stats at zero, and the integrity pass
        // keeps recipe 13 that the upgrade unlocked.
        GameManager.Me.IsSandboxMode = true;
        Stats.GrantDishExp(500);
        Stats.AddExp(500);
        Stats.AddPerkPoints(2);
        Recipes.UpgradeRecipe(13, 1);
        ProgressionIntegrityMethods.RestoreProgressionIntegrity();
        Assert.Equal((0, 0, 0, true), (Stats.CurrentLevel, Stats.TotalExp, Stats.PerkPoints, Recipes.IsUnlocked(13)));
        // 13 is locked again so that its grant on reaching level 4 can be seen below.
        Recipes.LockRecipe(13);

        GameManager.Me.IsSandboxMode = false;
        var levels = new List<int>();
        Stats.LevelGained += levels.Add;
        Stats.AddExp(800); // 100 + 150 + 200 + 300 reach the last level, 50 are left
        Assert.Equal(new[] { 1, 2, 3, 4 }, levels);
        // At the last level the player has 5 perk points, 30 gacha points and the Orange belt, and
        // the 50 surplus exp stay accumulated.
        Assert.Equal((4, 50, 5, 30, MasteryBelt.Orange),
            (Stats.CurrentLevel, Stats.AccumulatedExp, Stats.PerkPoints, Stats.GachaPoints, Stats.AchievedBelt));
        // The level-ups themselves unlock recipes 12 and 13, and only 12 is checked for a
        // new-recipe badge.
        Assert.True(Recipes.IsUnlocked(12) && Recipes.IsUnlocked(13) && Service.Notifications.HasBadge(BadgeType.SushiRecipe, 12));
        Assert.True(new[] { 4, 5, 6, 7, 8 }.All(ProductsManager.Me.IsUnlocked));
        // Past the last level there is no next requirement, so the Try call returns false.
        Assert.False(Stats.TryGetRequiredExpForNextLevel(out _));
    }

    [Fact]
    public void GachaUnlocksThenUpgradesARecipe()
    {
        Stats.AddExp(100); // level 1: product 6 makes the rare recipe 14 available
        Stats.GachaPoints = 100;
        int played = 0;
        Stats.GachaPlayed += () => played++;
        Assert.True(Stats.CanPlayGacha());
        var first = Stats.PlayGacha(1, 10); // rare or epic: only 14 is to be had
        var second = Stats.PlayGacha(1, 10);
        Assert.Equal((GachaResultType.Unlock, 14, false), (first.Type, first.Recipe.RecipeId, first.UsedGuaranteedPrize));
        Assert.Equal((GachaResultType.Upgrade, 14), (second.Type, second.Recipe.RecipeId));
        // Two plays at 10 each leave 100 − 20 = 80 points. The unlock put 14 at upgrade level 1,
        // and the following upgrade raised it to 2.
        Assert.Equal((2, 80, 10, 2), (Recipes.GetRecipeUpgradeLevel(14), Stats.GachaPoints, Stats.GuaranteedPrizeAccumulatedCoins, played));
    }

    [Fact]
    public void GuaranteedPrizeKeepsOverflowAndProgressionRecipesWaitForTheirLevel()
    {
        Stats.AddExp(100); // level 1: recipe 12's products are there, but level 2 grants it
        UnlockPerk<LuckyPulls>(); // 200 coins less 25 %
        Stats.GachaPoints = 100;
        Stats.GuaranteedPrizeAccumulatedCoins = 160;
        var prize = Stats.PlayGacha(0, 10); // a rarity with something to unlock is preferred
        Assert.Equal((GachaResultType.Unlock, 14, true), (prize.Type, prize.Recipe.RecipeId, prize.UsedGuaranteedPrize));
        // 200 less 25 % gives a threshold of 150. The 160 coins pay for the prize and 10 are kept,
        // and the play costs 10 of the 100 points.
        Assert.Equal((10, 90), (Stats.GuaranteedPrizeAccumulatedCoins, Stats.GachaPoints));

        Stats.GuaranteedPrizeAccumulatedCoins = 150;
        prize = Stats.PlayGacha(0, 10); // nothing to unlock: an upgrade by the configured 2
        // Exactly 150 coins is enough for the prize, which leaves the counter at 0. The threshold
        // is reached on equality.
        Assert.Equal((GachaResultType.Upgrade, true, 0), (prize.Type, prize.UsedGuaranteedPrize, Stats.GuaranteedPrizeAccumulatedCoins));
        // The unlocked recipe went from upgrade level 1 to 3 through the configured prize step of
        // 2.
        Assert.Equal(3, Recipes.GetRecipeUpgradeLevel(prize.Recipe.RecipeId));
        Assert.False(Recipes.IsUnlocked(12));

        Stats.AddExp(150); // level 2 unlocks 12, which joins the common pool
        // Pushing 11, 14 and 16 up by 5 takes them out of the draw (compare CanPlayGacha below),
        // so 12 is the only recipe left to upgrade.
        foreach (int id in new[] { 11, 14, 16 })
            Recipes.UpgradeRecipe(id, 5);
        prize = Stats.PlayGacha(0, 10);
        Assert.Equal((GachaResultType.Upgrade, 12), (prize.Type, prize.Recipe.RecipeId));
    }

    [Fact]
    public void GachaFallsBackToExcludedRaritiesAndRefusesBadPlays()
    {
        int played = 0;
        Stats.GachaPlayed += () => played++;
        Stats.GachaPoints = 10;
        // A cost above the 10 points and a negative cost are both refused, and so is rarity 2
        // here, each with a None result.
        Assert.Equal(GachaResultType.None, Stats.PlayGacha(0, 11).Type);
        Assert.Equal(GachaResultType.None, Stats.PlayGacha(0, -1).Type);
        Assert.Equal(GachaResultType.None, Stats.PlayGacha(2, 1).Type);
        var prize = Stats.PlayGacha(1, 4); // no rare or epic recipe is available yet
        Assert.Equal((GachaResultType.Upgrade, Rarity.Common), (prize.Type, prize.Recipe.RecipeRarity));
        // The one accepted play cost 4, leaving 10 − 4 = 6 points and adding the same 4 to the
        // guaranteed-prize coins.
        Assert.Equal((6, 4, 2), (Stats.GachaPoints, Stats.GuaranteedPrizeAccumulatedCoins, played));

        Recipes.UpgradeRecipe(11, 5);
        Recipes.UpgradeRecipe(16, 5);
        // Once 11 and 16 are pushed by 5, nothing is left to draw, and a play returns None without
        // spending points.
        Assert.False(Stats.CanPlayGacha());
        Assert.Equal((GachaResultType.None, 6), (Stats.PlayGacha(0, 1).Type, Stats.GachaPoints));
    }

    [Fact]
    public void IntegrityDropsWhatTheLevelDoesNotGrant()
    {
        ShowSushi();
        var badges = Service.Notifications;
        ProductsManager.Me.UnlockProducts(new[] { 4, 5, 6, 7, 8 });
        Recipes.UpgradeRecipe(13, 1); // granted at level 4
        // The save is made at level 0, with products 4–8 and recipe 13 unlocked beyond what that
        // level grants.
        Game.SaveLoadManager.QuickSave();
        Stats.AddExp(100); // level 1 grants product 6 with its badge; the save is at level 0
        Assert.True(badges.HasBadge(BadgeType.Product, 6));
        // Loading brings back level 0, and the extras that level does not grant are dropped:
        // recipe 13, products 4–8 and the badge for product 6, while product 3 stays.
        Game.SaveLoadManager.QuickLoad();
        Assert.False(Recipes.IsUnlocked(13));
        Assert.DoesNotContain(new[] { 4, 5, 6, 7, 8 }, ProductsManager.Me.IsUnlocked);
        Assert.True(ProductsManager.Me.IsUnlocked(3) && !badges.HasBadge(BadgeType.Product, 6));

        Recipes.UpgradeRecipe(13, 1); // granted at level 4
        Recipes.UpgradeRecipe(14, 1); // product 6 is missing
        Recipes.LockRecipe(16); // unlocked at start
        // Each step below breaks a different rule so that one integrity pass can be seen to repair
        // them all: a recipe above the level, a recipe without its product, a starting recipe
        // locked, and a badge and a pending order for a set whose recipe is not granted.
        badges.AddBadge(BadgeType.SetRecipe, 2);
        var set = Game.Configurations.Sushi.Recipes.GetSet(2);
        UnityEngine.JsonUtility.FromJsonOverwrite("{\"sushiSetElements\":[{\"recipeId\":12}]}", set); // 12 waits for level 2
        int order = Service.Orders.CreateOrderForSet(set);
        Service.Orders.SetOrderPending(order);
        ProgressionIntegrityMethods.RestoreProgressionIntegrity();
        Assert.True(Recipes.IsUnlocked(16));
        Assert.False(Recipes.IsUnlocked(13) || Recipes.IsUnlocked(14) || Recipes.IsUnlocked(set));
        Assert.False(badges.HasBadge(BadgeType.SushiRecipe, 13) || badges.HasBadge(BadgeType.SushiRecipe, 14)
                     || badges.HasBadge(BadgeType.SetRecipe, 2));
        // The pending order for the set that is no longer available is declined, not removed.
        Assert.True(Service.Orders.TryGetOrderState(order, out var state) && state == SushiOrderState.Declined);
    }

    [Fact]
    public void CatalogueDataComesFromTheConfiguration()
    {
        // Suppliers is zero-based, so index 1 holds supplier 2.
        var supplier = Game.Configurations.Sushi.Progression.Suppliers[1];
        Assert.Equal((2, "supplier_2_icon"), (supplier.Id, supplier.Icon.name));
        Assert.Equal(new[] { 5, 8 }, supplier.UnlockedProductIds);
        Assert.Equal(new[] { "DLC_Sushi_Fisherman_2", "DLC_Sushi_Fisherman_Unlock_2", "DLC_Sushi_Fisherman_UnlockLong_2" },
            new[] { supplier.NameLocId, supplier.UnlockNotificationTextLocId, supplier.UnlockNotificationLongTextLocId });
        Assert.Equal("DLC_Sushi_BeltColor_2", MasteryBelt.Yellow.LocId());
        Assert.True(MasteryBeltExtensions.IsContainedIn(MasteryBelt.White, MasteryBelt.Yellow));
        Assert.False(MasteryBeltExtensions.IsContainedIn(MasteryBelt.Black, MasteryBelt.Yellow));

        // Sets[1] is set 2. Its 4 elements and 2 extras give the Medium size.
        var set = Game.Configurations.Sushi.Recipes.Sets[1];
        Assert.Equal((2, "DLC_Sushi_Set_2", 4, 2, SushiSetSize.Medium), (set.RecipeId, set.LocalizationId,
            set.GetElementsCount(), set.GetExtrasCount(), set.GetSetSize()));
        Assert.Equal(("set_2_small", "set_2_big"), (set.SmallIcon.name, set.BigIcon.name));
    }
}

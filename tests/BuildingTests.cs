/*
 * Covers farm buildings, each found in the location by type: the tree's growth stages, picks and
 * clearing, the warehouse model for each level, the workshop's crafting cycle, and the rock
 * plant's cooldown window and bonus. Time is moved with long frames, so Frames(1, 300) advances
 * 300 seconds, and the tests then read the active child, Spine animation names on track 0,
 * warehouse counts and GUI panels. State is written straight into the game state (growCount,
 * finishTime, subscriptions, warehouse counts) before a frame or touch, so the building picks it
 * up. SavedTreeTests adds a tree record before the first frame runs and checks that the building
 * adopts that record instead of making a new one.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TreeTests : SceneTest
{
    /// <summary>
    /// The building of type 20 is cast to TreeBuilding; the cast throws if it is of another kind.
    /// </summary>
    TreeBuilding tree
    {
        get { return (TreeBuilding)game.location.GetBuildingByType(20); }
    }

    /// <summary>
    /// The tree shows its stage by keeping exactly one child active; Single throws if none or
    /// several are active, so this also checks that only one stage is visible.
    /// </summary>
    string Stage()
    {
        return tree.transform.Cast<Transform>().Single(stage => stage.gameObject.activeSelf).name;
    }

    [Fact]
    public void TreeGrowsIsPickedAndDiesAfterItsLastPick()
    {
        Assert.Contains(tree.userTree, game.gameState.treesHolder.trees);
        Assert.Equal("StateOne", Stage());
        // Each stage lasts 300 seconds: StateOne, then StateTwo after 300, StateThree after 600
        // and StateReady after 900.
        Frames(1, 300);
        Assert.Equal("StateTwo", Stage());
        // Touching a growing tree only opens the speed-up panel.
        tree.ProcessTouch();
        Assert.True(gui.speedUpPanel.activeSelf);
        Frames(1, 300);
        Assert.Equal("StateThree", Stage());
        Frames(1, 300);
        Assert.Equal("StateReady", Stage());

        // Picking a ready tree closes the panel, adds 2 of item 10, raises achievement counter 19
        // to 2, sets growCount to 1 and restarts growth for 900 seconds.
        tree.ProcessTouch();
        Assert.False(gui.speedUpPanel.activeSelf);
        Assert.Equal(2, Count(10));
        Assert.Equal(2, game.gameState.achievementCounter.counts[19]);
        Assert.Equal(1, tree.userTree.growCount);
        Assert.Equal(Helpers.GetCurrentTime() + 900, tree.userTree.finishTime);
        // Right after a pick the tree starts again at StateTwo, not StateOne, and shows StateThree
        // halfway through the 900 seconds.
        Frames(1);
        Assert.Equal("StateTwo", Stage());
        Frames(1, 450);
        Assert.Equal("StateThree", Stage());

        // With subscription id 1 active, the next pick restarts growth for 450 seconds instead of
        // 900.
        game.gameState.subscriptions.Add(new UserSubscription { subscriptionId = 1, finishTime = Helpers.GetCurrentTime() + 100000 });
        Frames(1, 450);
        tree.ProcessTouch();
        Assert.Equal(Helpers.GetCurrentTime() + 450, tree.userTree.finishTime);
        Frames(1, 450);
        tree.ProcessTouch();
        Frames(1);
        // The third pick kills the tree; item 10 totals 8 over the three picks, and item 3 ends
        // one above its starting 20.
        Assert.Equal("StateDead", Stage());
        Assert.Equal(8, Count(10));
        Assert.Equal(1, Count(3) - 20);
    }

    [Fact]
    public void DeadTreeIsClearedWithItsTool()
    {
        var userBuilding = tree.userBuilding;
        // A third pick with its finish time now makes the tree dead on the next frame; one item 12
        // is added so the tool is on hand.
        tree.userTree.growCount = 3;
        tree.userTree.finishTime = Helpers.GetCurrentTime();
        game.gameState.addWarehouse(12, 1);
        Frames(1);

        // Touching a dead tree shows the bottom panel with the tool's icon, and its button does
        // the clearing.
        tree.ProcessTouch();
        Assert.Equal(GameConfiguration.GetItem(12).IconName, gui.bottomPanel.transform.Find("Icon").GetComponent<Image>().sprite.name);
        Click(gui.bottomPanel.transform, "Button");
        Frames(1);

        // Clearing uses up the tool (logging the trash sound with its id), takes item 1 to 110 and
        // item 2 to 5, and removes the building, its tree record and the panel.
        Assert.Equal(0, Count(12));
        Assert.Contains("Sound: trash 12", log);
        Assert.Equal(110, Count(1));
        Assert.Equal(5, Count(2));
        Assert.DoesNotContain(userBuilding, game.gameState.buildings);
        Assert.Empty(game.gameState.treesHolder.trees);
        Assert.Null(game.location.GetBuildingByType(20));
        Assert.False(gui.bottomPanel.activeSelf);
    }

    [Fact]
    public void FullWarehouseCollectsNothingAndOpensTheStorage()
    {
        // 50 of item 13 fill the warehouse, so the pick after 900 seconds adds nothing, leaves
        // growCount at 0, opens the storage window and keeps the tree ready.
        game.gameState.addWarehouse(13, 50);
        Frames(1, 900);
        tree.ProcessTouch();

        Assert.Equal(0, Count(10));
        Assert.Equal(0, tree.userTree.growCount);
        Assert.True(gui.GetWindow("StorageWindow").activeSelf);
        Frames(1);
        Assert.Equal("StateReady", Stage());
    }
}

public class SavedTreeTests : SceneTest
{
    public SavedTreeTests() : base(runFirstFrame: false)
    {
    }

    [Fact]
    public void SavedTreeIsReused()
    {
        // A record for user building 2, already picked once, with ten seconds left to grow.
        var saved = new UserTree { user_building_id = 2, growCount = 1, startTime = Helpers.GetCurrentTime(), finishTime = Helpers.GetCurrentTime() + 10 };
        game.gameState.treesHolder.add(saved);
        Frames(1);

        var tree = (TreeBuilding)game.location.GetBuildingByType(20);
        // The building must hold this very instance, and the holder must still contain only one
        // record.
        Assert.Same(saved, tree.userTree);
        Assert.Single(game.gameState.treesHolder.trees);
    }
}

public class WarehouseTests : SceneTest
{
    [Fact]
    public void ModelFollowsTheLevelAndPlaysItsAnimations()
    {
        var warehouse = game.location.GetBuildingByType(GameState.WAREHOUSE_TYPE);
        Assert.True(Active(warehouse.transform, "ScaleObject/Building"));

        // building_id picks the model, and updateBuilding must run to apply it: 14 hides Building
        // and shows Building3, and 20 shows Building5.
        warehouse.userBuilding.building_id = 14;
        warehouse.updateBuilding();
        Assert.False(Active(warehouse.transform, "ScaleObject/Building"));
        Assert.True(Active(warehouse.transform, "ScaleObject/Building3"));
        // After six seconds the model plays one of its two animations.
        Frames(6, 1f);
        Assert.Contains(warehouse.transform.Find("ScaleObject/Building3").GetComponent<SkeletonAnimation>().state.GetCurrentName(0), new[] { "animation1", "animation2" });

        warehouse.userBuilding.building_id = 20;
        warehouse.updateBuilding();
        Assert.True(Active(warehouse.transform, "ScaleObject/Building5"));
    }

    [Fact]
    public void TapTakesTheAdviceAndOpensTheStorage()
    {
        // The tap closes an open advice panel and records UpdateWarehouse advice 1 as taken before
        // it opens storage.
        gui.advicePanel.SetActive(true);
        game.location.GetBuildingByType(GameState.WAREHOUSE_TYPE).ProcessTouch();

        Assert.False(gui.advicePanel.activeSelf);
        Assert.True(game.AdviceManager.IsAdviceTaken(Adviser.AdviceType.UpdateWarehouse, 1));
        Assert.True(gui.GetWindow("StorageWindow").activeSelf);
    }
}

public class WorkshopTests : SceneTest
{
    [Fact]
    public void WorkshopCraftsShowsItsBadgeAndCollectsTheProduct()
    {
        var workshop = game.location.GetBuildingByType(WorkshopBonus.WORKSHOP_TYPE);
        var skeleton = workshop.transform.Find("ScaleObject/Building").GetComponent<SkeletonAnimation>();
        // The workshop's badge is the first child of the timer indicators and stays hidden while
        // crafting runs.
        Transform badge = gui.timerIndicators.transform.GetChild(0);
        Assert.False(badge.gameObject.activeSelf);
        Assert.Equal("Working", skeleton.state.GetCurrentName(0));
        workshop.ProcessTouch();
        Assert.True(gui.GetWindow("WorkshopWindow").activeSelf);

        // The product is noted before the cycle; 601 seconds pass the 600-second craft, so the
        // model idles and the badge shows that product's icon at the workshop's position in GUI
        // space.
        int product = game.gameState.nextWorkshopItem;
        Frames(1, 601);
        Assert.Equal("Idle", skeleton.state.GetCurrentName(0));
        Assert.True(badge.gameObject.activeSelf);
        Assert.Equal(GameConfiguration.GetItem(product).IconName, badge.Find("Product1").GetComponent<Image>().sprite.name);
        Assert.Equal(gui.transform.InverseTransformPoint(workshop.transform.position), badge.localPosition);

        // Collecting through the badge adds one product, plays the star sound and sets the next
        // craft 600 seconds ahead; the next frame shows Working again and hides the badge.
        badge.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, Count(product));
        Assert.Contains("Sound: star", log);
        Assert.Equal(Helpers.GetCurrentTime() + 600, game.gameState.nextWorkshopTime);
        Frames(1);
        Assert.Equal("Working", skeleton.state.GetCurrentName(0));
        Assert.False(badge.gameObject.activeSelf);
    }
}

public class RockPlantTests : SceneTest
{
    Transform window
    {
        get { return Window("MineCombineWindow"); }
    }

    [Fact]
    public void RockPlantWindowShowsTheCooldownAndSpeedsItUp()
    {
        var plant = game.location.GetBuildingByType(24);
        var skeleton = plant.transform.Find("ScaleObject/Building").GetComponent<SkeletonAnimation>();
        Assert.Equal("Idle", skeleton.state.GetCurrentName(0));

        // With a finished plant, ResetCooldown starts a 3600-second cooldown, and the model
        // switches to Working on the next frame.
        RockPlantBonus.ResetCooldown();
        Assert.Equal(Helpers.GetCurrentTime() + 3600, game.gameState.nextRockPlantCooldown);
        plant.ProcessTouch();
        Frames(1);
        Assert.Equal("Working", skeleton.state.GetCurrentName(0));
        Assert.True(Active(window, "timer"));
        Assert.False(Active(window, "toMineButton"));
        Assert.Equal(Helpers.SecondsToHHMMSS(game.gameState.nextRockPlantCooldown - Helpers.GetCurrentTime()), Text(window, "timer"));
        // Ending the cooldown early costs 60 here.
        Assert.Equal("60", Text(window, "finalizeCost"));

        // Once the cooldown has passed, the open window swaps the timer for toMineButton and the
        // model goes back to Idle.
        Frames(1, 3600);
        Assert.True(Active(window, "toMineButton"));
        Assert.False(Active(window, "timer"));
        Assert.Equal("Idle", skeleton.state.GetCurrentName(0));

        // The window is closed and reopened after the reset so that it redraws with the new
        // cooldown.
        RockPlantBonus.ResetCooldown();
        window.GetComponent<Window>().closeWindow(true);
        plant.ProcessTouch();
        // With too little of item 3, finalizing opens the bank and keeps the double bonus
        // unavailable.
        Click(window, "finalizeButton");
        Assert.False(RockPlantBonus.CanUseDoubleBonus);
        Assert.True(gui.GetWindow("BankWindow").activeSelf);

        // At 61, finalizing takes the 60, leaving 1, ends the cooldown and enables the double
        // bonus.
        game.gameState.warehouse[3] = 61;
        Click(window, "finalizeButton");
        Assert.True(Active(window, "toMineButton"));
        Assert.True(RockPlantBonus.CanUseDoubleBonus);
        Assert.Equal(1, game.gameState.GetWarehouseCount(3));
    }

    [Fact]
    public void ToMineOpensTheMineOnlyWhenItIsFinished()
    {
        var mine = game.location.GetBuildingByType(11);
        // An unfinished building of type 11 makes toMineButton only close this window; once
        // finished, the button opens Mine as the current visible window.
        mine.userBuilding.Finalized = false;
        gui.showWindow("MineCombineWindow");
        Frames(3);
        Click(window, "toMineButton");
        Assert.False(window.gameObject.activeSelf);
        Assert.False(gui.GetWindow("Mine").activeSelf);

        mine.userBuilding.Finalized = true;
        gui.showWindow("MineCombineWindow");
        Frames(3);
        Click(window, "toMineButton");
        Assert.True(gui.GetWindow("Mine").activeSelf);
        Assert.Same(gui.GetWindow("Mine"), gui.CurrentVisibleWindow);
    }

    [Fact]
    public void BonusSpeedsUpProductionOnlyWithAFinishedPlant()
    {
        // With an unfinished plant SpeedUpProduction returns its input unchanged, HasRockPlant is
        // false, and ResetCooldown sets the cooldown to now.
        game.gameState.GetBuildingByType(24).Finalized = false;
        Assert.Equal(100, RockPlantBonus.SpeedUpProduction(100));
        RockPlantBonus.ResetCooldown();
        Assert.False(RockPlantBonus.HasRockPlant);
        Assert.Equal(Helpers.GetCurrentTime(), game.gameState.nextRockPlantCooldown);

        game.gameState.GetBuildingByType(24).Finalized = true;
        // A finished plant turns 100 into 80, and a reset takes the double bonus away.
        Assert.Equal(80, RockPlantBonus.SpeedUpProduction(100));
        RockPlantBonus.ResetCooldown();
        Assert.False(RockPlantBonus.CanUseDoubleBonus);
    }
}

/*
 * Drives the buy window that TryToBuy opens when the warehouse can't cover a cost, here always
 * axes (item 12). The tests check paying with item 3 (one axe costs 3, so 20 becomes 17), opening
 * the bank when there is too little, cancelling, paying at once from stock, and watching ads that
 * each give one missing item. BuyAxes passes a callback that logs "bought", so the log shows
 * whether the purchase went through.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuyWindowTests : SceneTest
{
    const int AXE = 12;

    /// <summary>
    /// Sets the pick count to its maximum and the finish one second in the past; one frame then
    /// turns the tree dead, so clearing it asks for the axe.
    /// </summary>
    TreeBuilding DeadTree()
    {
        var tree = (TreeBuilding)game.location.GetBuildingByType(20);
        tree.userTree.growCount = tree.maxGrowCount;
        tree.userTree.finishTime = Helpers.GetCurrentTime() - 1;
        Frames(1);
        return tree;
    }

    Transform buy
    {
        get { return Window("BuyWindow"); }
    }

    void BuyAxes(int count)
    {
        // The callback is the only source of the "bought" log line that the tests look for.
        game.gameState.TryToBuy(new List<ItemWithCount> { new ItemWithCount { item_id = AXE, item_count = count } }, "Test", "0", () => log.Add("bought"), true);
    }

    [Fact]
    public void ClearingADeadTreeWithoutItsToolBuysTheToolForCrystals()
    {
        // The axe count is left at zero, so clearing the tree can't use stock and must open the
        // buy window.
        var tree = DeadTree();
        tree.ProcessTouch();
        Assert.True(gui.bottomPanel.activeSelf);
        Click(gui.bottomPanel.transform, "Button");

        Assert.True(buy.gameObject.activeSelf);
        // The first item slot is read at child index 1 of ItemContainer.
        Transform item = buy.Find("ItemContainer").GetChild(1);
        Assert.Equal("1", Text(item, "Text"));
        Assert.Equal(GameConfiguration.GetItem(AXE).IconName, item.GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("3", Text(buy, "Buttons/GreenButton/Count"));

        // Paying takes 3 of item 3 and the axe goes into clearing at once; tree == null uses
        // Unity's equality, which is true once the object is destroyed.
        Click(buy, "Buttons/GreenButton");
        Frames(1);
        Assert.Equal(17, Count(3));
        Assert.Equal(0, Count(AXE));
        Assert.False(buy.gameObject.activeSelf);
        Assert.True(tree == null);
        Assert.Contains("Sound: trash " + AXE, log);
    }

    [Fact]
    public void WithoutEnoughCrystalsNothingIsTakenAndTheBankOpensOnCrystals()
    {
        // 2 of item 3 is less than the 3 asked, so nothing is taken, the callback never runs and
        // the bank opens on the crystals tab.
        game.gameState.warehouse[3] = 2;
        BuyAxes(1);
        Click(buy, "Buttons/GreenButton");

        Assert.Equal(2, Count(3));
        Assert.Equal(0, Count(AXE));
        Assert.True(Active(Window("BankWindow"), "TabCrystalsActive"));
        Assert.DoesNotContain("bought", log);
    }

    [Fact]
    public void CancelOnlyClosesAndACostInTheWarehouseIsBoughtAtOnce()
    {
        BuyAxes(1);
        Click(buy, "Buttons/CloseButton");
        Assert.False(buy.gameObject.activeSelf);
        Assert.Equal(20, Count(3));

        // With the axe already in stock, TryToBuy finishes at once without a window and uses it
        // up.
        game.gameState.addWarehouse(AXE, 1);
        BuyAxes(1);
        Assert.False(buy.gameObject.activeSelf);
        Assert.Contains("bought", log);
        Assert.Equal(0, Count(AXE));
    }

    [Fact]
    public void EachAdGivesOneMissingItemUntilThePurchaseGoesThrough()
    {
        var tree = DeadTree();
        gui.showWindow("FinalizeWindow", tree.userBuilding);
        Transform finalize = Window("FinalizeWindow");
        // Two axes are asked for with none in stock; the finalize window stays open so its own
        // counter can be checked while the ads run.
        BuyAxes(2);
        Assert.True(Active(buy, "Buttons/VideoAdButton"));

        // The first ad adds one axe, so the buy window asks for 1 more and the finalize window
        // shows 1/1.
        Click(buy, "Buttons/VideoAdButton");
        Frames(1);
        Assert.Equal(1, Count(AXE));
        Assert.Equal("1", Text(buy.Find("ItemContainer").GetChild(1), "Text"));
        Assert.Equal("1/1", Text(finalize.Find("ItemContainer").GetChild(1), "Text"));

        // The second ad covers the cost, so the purchase runs its callback, both axes are used,
        // and the ad counter reaches 2.
        Click(buy, "Buttons/VideoAdButton");
        Frames(1);
        Assert.False(buy.gameObject.activeSelf);
        Assert.Contains("bought", log);
        Assert.Equal(0, Count(AXE));
        Assert.Equal("0/1", Text(finalize.Find("ItemContainer").GetChild(1), "Text"));
        Assert.Equal(2, game.gameState.buyForAdCount);
    }

    [Fact]
    public void AdButtonFollowsTheDailyAllowanceAndStarsAlone()
    {
        // Reaching the daily allowance from GetItemForAdCount(1) with the day starting now hides
        // the ad button.
        game.gameState.buyForAdCount = GameConfiguration.GetItemForAdCount(1);
        game.gameState.firstBuyForAdTime = Helpers.GetCurrentTime();
        BuyAxes(1);
        Assert.False(Active(buy, "Buttons/VideoAdButton"));
        buy.GetComponent<Window>().closeWindow(true);

        // A day start more than 86400 seconds ago resets the counter to 0 and shows the button
        // again.
        game.gameState.firstBuyForAdTime = Helpers.GetCurrentTime() - 86401;
        BuyAxes(1);
        Assert.True(Active(buy, "Buttons/VideoAdButton"));
        Assert.Equal(0, game.gameState.buyForAdCount);
        buy.GetComponent<Window>().closeWindow(true);

        // A cost in item 2 still opens the window but never offers the ad button.
        game.gameState.TryToBuy(new List<ItemWithCount> { new ItemWithCount { item_id = 2, item_count = 5 } }, "Test", "0", null, true);
        Assert.True(buy.gameObject.activeSelf);
        Assert.False(Active(buy, "Buttons/VideoAdButton"));
    }
}

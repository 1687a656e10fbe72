/*
 * Tests the suitcase superdeal and its window, driving a shared scene through SceneTest helpers:
 * setting server variables, advancing frames by game seconds, clicking GUI objects and reading the
 * log. Each test first calls StartAtLevel7 so the deal's start rules see a level-7 player.
 * Crystals are added through TakeCrystals, and the window's labels, progress bar and buy button
 * are then checked against the deal's state.
 */
using UnityEngine;
using Xunit;

public class SuitcaseTests : SceneTest
{
    SuitcaseSuperdeal deal
    {
        get { return game.gameState.suitcaseSuperdeal; }
    }

    /// <summary>
    /// Sets warehouse entry 2 to level 7's experience and marks level 7 as last seen before
    /// StartNew, so the deal's level check passes.
    /// </summary>
    void StartAtLevel7()
    {
        game.gameState.warehouse[2] = GameConfiguration.levels.dict[7].experience;
        game.gameState.lastSeenLevel = 7;
        deal.StartNew();
    }

    [Fact]
    public void DealStartsFromLevel7WhenActiveOnTheServerAndOutOfItsCooldown()
    {
        Assert.False(deal.IsActive);
        Assert.Equal(0, deal.TakeCrystals());

        // A start attempt with the server flag at 0 must leave the deal inactive.
        SetVariable("suitcase_is_active", 0);
        StartAtLevel7();
        Assert.False(deal.IsActive);

        SetVariable("suitcase_is_active", 1);
        StartAtLevel7();
        Assert.True(deal.IsActive);
        int startTime = deal.startTime;

        // Once DURATION has passed the deal ends, but it is still inside its cooldown, so a new
        // start must keep the old startTime.
        Frames(1, SuitcaseSuperdeal.DURATION);
        Assert.False(deal.IsActive);
        StartAtLevel7();
        Assert.Equal(startTime, deal.startTime);

        // This adds COOLDOWN minus DURATION, bringing the total elapsed time to COOLDOWN, after
        // which a restart is allowed again.
        Frames(1, SuitcaseSuperdeal.COOLDOWN - SuitcaseSuperdeal.DURATION);
        StartAtLevel7();
        Assert.True(deal.IsActive);
    }

    [Fact]
    public void EachTakeAddsThreeToFiveCrystalsUpTo120AndNoneOnceBought()
    {
        StartAtLevel7();
        int count = deal.TakeCrystals();
        Assert.InRange(count, 3, 5);
        Assert.Equal(count, deal.CrystalsCount);
        Assert.False(deal.CanBuyCrystals);

        // Forty more takes of at least 3 each bring the total to at least 123 crystals, so
        // reaching exactly 120 shows the count is capped.
        for (int i = 0; i < 40; i++)
        {
            deal.TakeCrystals();
        }
        Assert.Equal(120, deal.CrystalsCount);
        Assert.True(deal.CanBuyCrystals);

        // Once the deal is bought, a take returns 0.
        deal.isBought = true;
        Assert.Equal(0, deal.TakeCrystals());
    }

    [Fact]
    public void WindowShowsTheDealAndBuysIt()
    {
        StartAtLevel7();
        for (int i = 0; i < 12; i++)
        {
            deal.TakeCrystals();
        }
        var window = Window("SuitcaseWindow").GetComponent<SuitcaseWindow>();
        Click(gui.normalMode.transform, "ButtonSuitcase");
        Frames(1, 1f);

        Assert.Equal(deal.CrystalsCount + "/120", window.countLabel.text);
        // The progress value is a percentage of the 120 cap, so 60 crystals would give 50.
        Assert.Equal(100f * deal.CrystalsCount / 120, window.progress.Value);
        Assert.Equal("03:23:59:59", window.timerLabel.text);
        Assert.True(window.lockImage.activeSelf);
        Assert.False(window.buyButton.gameObject.activeSelf);
        string price = game.GetPurchaseProduct(GameConfiguration.GetSuitcase().id.ToString()).metadata.localizedPriceString;
        Assert.EndsWith(" " + price, window.buyButtonDisabledLabel.text);

        while (!deal.CanBuyCrystals)
        {
            deal.TakeCrystals();
        }
        window.UpdateWindow();
        Assert.False(window.lockImage.activeSelf);
        Assert.True(window.buyButton.gameObject.activeSelf);
        Assert.EndsWith(" " + price, window.buyButtonLabel.text);

        Frames(1);
        window.buyButton.onClick.Invoke();
        Assert.False(window.gameObject.activeSelf);
        // The analytics line records the crystal count at the moment of purchase.
        Assert.Contains(log, line => line == "Analytics: suitcase " + deal.CrystalsCount);
        Assert.Contains("Purchase requested: " + GameConfiguration.GetSuitcase().id, log);
    }

    [Fact]
    public void WindowClosesItselfOnceTheDealIsOver()
    {
        StartAtLevel7();
        gui.showWindow("SuitcaseWindow");
        Frames(1);
        Assert.True(Window("SuitcaseWindow").gameObject.activeSelf);

        Frames(1, SuitcaseSuperdeal.DURATION);
        Assert.False(Window("SuitcaseWindow").gameObject.activeSelf);
    }
}

public class SuitcaseBeforeStoreTests : SceneTest
{
    /// <summary>
    /// Built with runFirstFrame false, so the window is shown before any frame has run and no store
    /// price is in place yet.
    /// </summary>
    public SuitcaseBeforeStoreTests() : base(runFirstFrame: false)
    {
    }

    [Fact]
    public void WithoutAStoreProductThePriceIsEmpty()
    {
        gui.showWindow("SuitcaseWindow");
        Assert.EndsWith("empty $", Window("SuitcaseWindow").GetComponent<SuitcaseWindow>().buyButtonLabel.text);
    }
}

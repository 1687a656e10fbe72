/*
 * Exercises the bank window through the shared scene harness. Each test opens the window on a tab,
 * reads texts and active flags by hierarchy path, clicks buttons and runs frames to watch redraws.
 * Prices are compared with the store product's localized price string, so the checks hold whatever
 * the store metadata holds. Purchases are traced through log lines such as "Purchase requested: 8"
 * followed by "Purchase not paid: 8", with the warehouse count left unchanged.
 * BankBeforeStoreTests opens the bank before any frame has run, and Action25Tests covers the timed
 * offer window that leads into the bank.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BankTests : SceneTest
{
    /// <summary>
    /// Looked up on every access, so it always returns the window object the GUI holds now.
    /// </summary>
    Transform bank
    {
        get { return Window("BankWindow"); }
    }

    /// <summary>
    /// Pack ids become store product ids through ToString, so pack 6 is read as product "6".
    /// </summary>
    string Price(int packId)
    {
        return game.GetPurchaseProduct(packId.ToString()).metadata.localizedPriceString;
    }

    [Fact]
    public void GoldAndCrystalPacksShowCountsAndPricesAndAskTheStore()
    {
        // The base constructor turns videos on; switching them off before opening is what makes
        // the ad slot stay hidden below.
        AdsHelpers.videoReady = false;
        Click(gui.normalMode.transform, "ButtonBank");

        Assert.True(Active(bank, "TabGoldActive"));
        Assert.False(Active(bank, "Content1/SlotAd"));
        // Slots are split over two rows: Slot1 sits under Content1 and Slot6 under Content2, and
        // both are addressed by full path.
        Assert.Equal("100", Text(bank, "Content1/Slot1/TextProduct/TextCount"));
        Assert.Equal("7500", Text(bank, "Content2/Slot6/TextProduct/TextCount"));
        Assert.Equal(Price(6), Text(bank, "Content2/Slot6/Price/TextPrice"));
        Assert.True(Active(bank, "Content1/Slot1/TextProduct/IconGold"));

        // Switching to crystals reuses the same Content1 slot paths, which now show crystal packs,
        // with Slot3 priced as pack 9.
        Click(bank, "TabCrystalsPassive");
        Assert.True(Active(bank, "TabCrystalsActive"));
        Assert.Equal("60", Text(bank, "Content1/Slot3/TextProduct/TextCount"));
        Assert.Equal(Price(9), Text(bank, "Content1/Slot3/Price/TextPrice"));
        Assert.True(Active(bank, "Content1/Slot3/TextProduct/IconCrystals"));

        // The coin count is taken before the click; the scene's store logs the request for product
        // 8 and then reports it unpaid, so the count must not change.
        int coins = Count(1);
        Click(bank, "Content1/Slot2");
        Assert.Contains("Purchase requested: 8", log);
        Assert.Contains("Purchase not paid: 8", log);
        Assert.Equal(coins, Count(1));
    }

    [Fact]
    public void PackResultOutsideThePlayersLevelRangeIsNotShown()
    {
        gui.ShowBankWithGold();
        // Single throws unless exactly one result configuration of pack 2 covers level 1, so this
        // line also checks that the level ranges neither overlap nor leave level 1 uncovered.
        var result = GameConfiguration.GetItemPackResultConfigurations(2).Single(r => r.min_user_level <= 1 && r.max_user_level >= 1);
        Assert.Equal(result.item_count.ToString(), Text(bank, "Content1/Slot2/TextProduct/TextCount"));
        Assert.Equal("600", Text(bank, "Content1/Slot3/TextProduct/TextCount"));
    }

    [Fact]
    public void AdSlotReplacesSlot3AndGivesCrystals()
    {
        // Videos are ready from the base constructor, so the crystals tab puts the ad slot in
        // place of Slot3.
        gui.ShowBankWithCrystals();

        Assert.True(Active(bank, "Content1/SlotAd"));
        Assert.False(Active(bank, "Content1/Slot3"));
        Assert.Equal("5", Text(bank, "Content1/SlotAd/TextProduct/TextCount"));
        Assert.Equal("60", Text(bank, "Content2/Slot4/TextProduct/TextCount"));
        Assert.Equal("280", Text(bank, "Content2/Slot6/TextProduct/TextCount"));

        // The ad reward lands at once inside the click: item 3 grows by exactly the 5 the slot
        // shows.
        int crystals = Count(3);
        Click(bank, "Content1/SlotAd");
        Assert.Equal(crystals + 5, Count(3));
    }

    [Fact]
    public void CountsAreDoubledWhileTheX2ActionRunsAndRedrawnWhenItEnds()
    {
        // SetVariable stores the finish time as a string two seconds ahead; while it lies in the
        // future every count is doubled, so 100 shows as 200.
        SetVariable("bank_x2_finish", Helpers.GetCurrentTime() + 2);
        gui.ShowBankWithGold();
        Assert.Equal("200", Text(bank, "Content1/Slot1/TextProduct/TextCount"));

        // Three one-second frames pass the two-second end, and the open window redraws back to 100
        // without being reopened.
        Frames(3, 1f);
        Assert.Equal("100", Text(bank, "Content1/Slot1/TextProduct/TextCount"));
    }

    [Fact]
    public void VipCardsWithoutSubscriptionAskTheStore()
    {
        // Opening with TAB_VIP shows the VIP content straight away and hides the pack rows.
        gui.showWindow("BankWindow", BankWindow.TAB_VIP);
        Transform silver = bank.Find("ContentVIP/Slot1");

        Assert.True(Active(bank, "ContentVIP"));
        Assert.False(Active(bank, "Content1"));
        Assert.Equal(GameConfiguration.GetTranslation("sub_silver"), Text(silver, "Header"));
        Assert.EndsWith("50%", Text(silver, "Features/Feature1/Text1"));
        Assert.EndsWith("25%", Text(silver, "Features/Feature2/Text1"));
        Assert.Equal(game.GetPurchaseProduct("vip_silver").metadata.localizedPriceString, Text(silver, "Prices/Price/TextPrice"));
        // The period text must begin with a space, 7 and another space, so the check also guards
        // that padding.
        Assert.StartsWith(" 7 ", Text(silver, "Prices/Period"));
        Assert.False(Active(silver, "Check"));

        // With no subscription the second card goes to the store with product vip_gold.
        Click(bank, "ContentVIP/Slot2");
        Assert.Contains("Purchase requested: vip_gold", log);
    }

    [Fact]
    public void WithAnActiveSubscriptionTheOtherCardAlertsInsteadOfBuying()
    {
        // Subscription id 1 running for 1000 more seconds marks the first card as owned, showing
        // its check mark and hiding its prices.
        game.gameState.subscriptions.Add(new UserSubscription { subscriptionId = 1, finishTime = Helpers.GetCurrentTime() + 1000 });
        gui.showWindow("BankWindow", BankWindow.TAB_VIP);

        Assert.True(Active(bank, "ContentVIP/Slot1/Check"));
        Assert.False(Active(bank, "ContentVIP/Slot1/Prices"));
        Assert.False(Active(bank, "ContentVIP/Slot2/Check"));

        // While one subscription runs, clicking the other card shows the subscribe_alert text and
        // sends no purchase request at all.
        Click(bank, "ContentVIP/Slot2");
        Assert.True(gui.animTextMessage.gameObject.activeSelf);
        Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("subscribe_alert"), gui.animTextMessage.text);
        Assert.DoesNotContain(log, line => line.StartsWith("Purchase requested"));
    }

    [Fact]
    public void SpecialOffersShowTheirCardsAndCountdown()
    {
        gui.showWindow("BankWindow", BankWindow.TAB_SPECIAL);
        var offers = game.gameState.specialOffers;
        // One frame lets the window fill its cards and timer before they are read.
        Frames(1);

        for (int i = 0; i < 3; i++)
        {
            Transform card = bank.Find("ContentPacks/Slot" + (i + 1));
            Assert.Equal(GameConfiguration.GetTranslation(offers[i].name), Text(card, "Header"));
            Assert.Equal(GameManager.instance.GetPurchaseProduct(offers[i].id.ToString()).metadata.localizedPriceString, Text(card, "PriceNew/TextPrice"));
            // Counts a card's active icon children; exactly one may be shown.
            int activeIcons = card.Find("icons").Cast<Transform>().Count(icon => icon.gameObject.activeSelf);
            Assert.Equal(1, activeIcons);
            // The second icon row shows only for packs with more than two result configurations:
            // three results show it, two hide it.
            Assert.Equal(GameConfiguration.GetItemPackResultConfigurations(offers[i].id).Count > 2, Active(card, "Items/IconsRow2"));
        }
        // The timer shows the seconds left until NextSpecialOffersTime as HH:MM:SS, and two
        // one-second frames must change the text.
        string before = Text(bank, "ContentPacks/Timer/TextTimer");
        Assert.Equal(Helpers.SecondsToHHMMSS(game.NextSpecialOffersTime - Helpers.GetCurrentTime()), before);
        Frames(2, 1f);
        Assert.NotEqual(before, Text(bank, "ContentPacks/Timer/TextTimer"));

        Click(bank, "ContentPacks/Slot1");
        Assert.Contains("Purchase requested: " + offers[0].id, log);

        // One frame of 86400 seconds passes the refresh time; the header is compared with whatever
        // the game state's list holds afterwards.
        Frames(1, 86400);
        Assert.Equal(GameConfiguration.GetTranslation(game.gameState.specialOffers[0].name), Text(bank, "ContentPacks/Slot1/Header"));
    }

    [Fact]
    public void BoughtSpecialOfferShowsItsDoneMark()
    {
        // A bought offer swaps its item list for the Done mark, while the other cards keep their
        // normal look.
        game.gameState.specialOffers[1].IsBought = true;
        gui.showWindow("BankWindow", BankWindow.TAB_SPECIAL);

        Assert.True(Active(bank, "ContentPacks/Slot2/Done"));
        Assert.False(Active(bank, "ContentPacks/Slot2/Items"));
        Assert.False(Active(bank, "ContentPacks/Slot1/Done"));
    }

    [Fact]
    public void TwoSpecialOffersHideTheThirdCard()
    {
        // With only two offers left the third card is hidden, while the shared timer stays
        // visible.
        game.gameState.specialOffers.RemoveAt(2);
        gui.showWindow("BankWindow", BankWindow.TAB_SPECIAL);

        Assert.True(Active(bank, "ContentPacks/Slot2"));
        Assert.False(Active(bank, "ContentPacks/Slot3"));
        Assert.True(Active(bank, "ContentPacks/Timer"));
    }
}

/// <summary>
/// Builds the scene without running its first frame, so the bank opens before the store is ready;
/// it shows TextWait with no tabs and redraws itself on the first frame without being reopened.
/// </summary>
public class BankBeforeStoreTests : SceneTest
{
    public BankBeforeStoreTests() : base(runFirstFrame: false)
    {
    }

    [Fact]
    public void BankWaitsForTheStoreThenRedraws()
    {
        gui.ShowBankWithGold();
        Transform bank = Window("BankWindow");
        Assert.True(Active(bank, "TextWait"));
        Assert.False(Active(bank, "TabGoldActive"));
        Assert.False(Active(bank, "Content1"));

        Frames(1);
        Assert.False(Active(bank, "TextWait"));
        Assert.True(Active(bank, "TabGoldActive"));
        Assert.Equal("100", Text(bank, "Content1/Slot1/TextProduct/TextCount"));
    }
}

/// <summary>
/// The offer window reads action25_finish and action25_item_id from the custom variables on each
/// frame. Item id 1 swaps the Crystals view for Coins, ButtonBank opens the bank on gold, and a
/// 100-second frame that reaches the finish time closes the window.
/// </summary>
public class Action25Tests : SceneTest
{
    [Fact]
    public void OfferCountsDownOpensTheMatchingTabAndClosesAtTheEnd()
    {
        SetVariable("action25_finish", Helpers.GetCurrentTime() + 100);
        Click(gui.normalMode.transform, "ButtonAction25");
        Transform window = Window("Action25Window");
        Frames(1);

        // The timer text is GetRemainTime25Action formatted as HH:MM:SS.
        Assert.Equal(Helpers.SecondsToHHMMSS(game.GetRemainTime25Action()), Text(window, "TextTimer"));
        Assert.True(Active(window, "Crystals"));
        Assert.False(Active(window, "Coins"));
        // Track 0 of the Spine graphic must be playing the clip named animation.
        Assert.Equal("animation", window.Find("Animation").GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrentName(0));

        SetVariable("action25_item_id", 1);
        Frames(1);
        Assert.True(Active(window, "Coins"));
        Click(window, "ButtonBank");
        Assert.True(Active(Window("BankWindow"), "TabGoldActive"));

        Frames(1, 100f);
        Assert.False(window.gameObject.activeSelf);
    }
}

/*
 * Scene tests for the bank button's badge and the shop card's info panel: each drives the game
 * through state changes, window closes, button clicks or frame steps, then checks which child
 * objects are active and what texts and alphas they show.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BadgeTests : SceneTest
{
    [Fact]
    public void BankBadgeCountsTheOffersNotBoughtWhenAWindowCloses()
    {
        var badge = gui.bankButtonIndicator;
        Assert.True(badge.gameObject.activeSelf);
        Assert.True(badge.backgroundGreen.activeSelf && badge.contentNumber.activeSelf);
        Assert.False(badge.backgroundRed.activeSelf || badge.contentAlert.activeSelf || badge.contentCheck.activeSelf);
        Assert.Equal("3", badge.contentNumber.GetComponent<Text>().text);

        game.gameState.specialOffers.ForEach(offer => offer.IsBought = true);
        // Setting IsBought alone is not checked; the badge is expected to recount only once a
        // window has been shown and closed.
        gui.showWindow("StorageWindow");
        gui.GetWindow("StorageWindow").GetComponent<Window>().closeWindow(true);
        Assert.False(badge.gameObject.activeSelf);

        // Unbuying one offer of the set: the recount after the next close should show 1 and
        // reactivate the badge.
        game.gameState.specialOffers[0].IsBought = false;
        gui.showWindow("StorageWindow");
        gui.GetWindow("StorageWindow").GetComponent<Window>().closeWindow(true);
        Assert.True(badge.gameObject.activeSelf);
        Assert.Equal("1", badge.contentNumber.GetComponent<Text>().text);
    }

    [Fact]
    public void BadgeStatesAndContents()
    {
        var badge = gui.bankButtonIndicator;
        badge.setState(ButtonIndicator.STATE_RED, ButtonIndicator.CONTENT_STATE_ALERT);
        Assert.True(badge.backgroundRed.activeSelf && badge.contentAlert.activeSelf);
        Assert.False(badge.backgroundGreen.activeSelf || badge.contentCheck.activeSelf || badge.contentNumber.activeSelf);

        badge.setState(ButtonIndicator.STATE_GREEN, ButtonIndicator.CONTENT_STATE_CHECK);
        Assert.True(badge.backgroundGreen.activeSelf && badge.contentCheck.activeSelf);
        Assert.False(badge.backgroundRed.activeSelf || badge.contentAlert.activeSelf);

        // The disabled state with a count of 0 keeps the badge object itself active but hides
        // every background and content child.
        badge.setState(ButtonIndicator.STATE_DISABLED, ButtonIndicator.CONTENT_STATE_NUMBER, 0);
        Assert.True(badge.gameObject.activeSelf);
        Assert.False(badge.backgroundGreen.activeSelf || badge.backgroundRed.activeSelf || badge.contentCheck.activeSelf || badge.contentNumber.activeSelf);
    }
}

public class ShopInfoCardTests : SceneTest
{
    [Fact]
    public void InfoAndBackButtonsCrossfadeThePanels()
    {
        var card = gui.transform.Find("ShopCard").GetComponent<ShopCard>().infoCard;
        Transform info = card.transform;
        var main = info.Find("Main").GetComponent<CanvasGroup>();
        var description = info.Find("Description").GetComponent<CanvasGroup>();
        card.SetDescription("Grows apples");
        Assert.Equal("Grows apples", Text(info, "Description/TextDescription"));

        Click(info, "Main/ButtonInfo");
        Assert.True(description.gameObject.activeSelf);
        Frames(1, 0.125f);
        // Mid-fade both panels stay active; Main is expected to be deactivated only once
        // Description's alpha has reached 1.
        Assert.InRange(description.alpha, 0.3f, 0.5f);
        Assert.True(main.gameObject.activeSelf);
        Frames(2, 0.125f);
        Assert.Equal(1f, description.alpha);
        Assert.False(main.gameObject.activeSelf);

        // Back runs the same crossfade in reverse, so afterwards Main is fully opaque and
        // Description inactive.
        Click(info, "Description/ButtonBack");
        Frames(3, 0.125f);
        Assert.Equal(1f, main.alpha);
        Assert.True(main.gameObject.activeSelf);
        Assert.False(description.gameObject.activeSelf);

        // Hiding the info button deactivates its object under Main.
        card.SetInfoButton(false);
        Assert.False(Active(info, "Main/ButtonInfo"));
    }
}

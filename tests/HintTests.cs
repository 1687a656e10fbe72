/*
 * Checks the hint that a touch on an item slot brings up. The constructor opens the buy window for
 * one item 12 so there is a slot to touch, Touch feeds a single touch for one frame and then
 * clears the touches, and Hint finds the active GUI child that has a TextDesc. SingleOrDefault
 * returns null when no hint is shown and throws if two are.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests : SceneTest
{
    Transform item;

    public HintTests()
    {
        game.gameState.TryToBuy(new List<ItemWithCount> { new ItemWithCount { item_id = 12, item_count = 1 } }, "Test", "0", null, true);
        Frames(1);
        item = Window("BuyWindow").Find("ItemContainer").GetChild(1);
    }

    static void Touch(Vector3 position, TouchPhase phase)
    {
        Input.touches = new[] { new Touch { position = position, phase = phase } };
        Frames(1);
        Input.touches = new Touch[0];
    }

    Transform Hint()
    {
        return gui.transform.Cast<Transform>().SingleOrDefault(child => child.Find("TextDesc") != null && child.gameObject.activeSelf);
    }

    [Fact]
    public void TouchOnAnItemShowsItsHintAboveItUntilTheTouchEnds()
    {
        Touch(item.position, TouchPhase.Began);

        Transform hint = Hint();
        Assert.Equal(GameConfiguration.GetTranslation(GameConfiguration.GetItem(12).name), Text(hint, "TextName"));
        Assert.Equal(GameConfiguration.GetTranslation(GameConfiguration.GetItem(12).description), Text(hint, "TextDesc"));
        Assert.Equal(1f, hint.GetComponent<Image>().color.a);
        Assert.Equal(new Vector2(0.5f, 0), ((RectTransform)hint).pivot);
        // The hint sits 50 units above the item with a bottom-center pivot and full opacity.
        Assert.Equal(item.position.y + 50, hint.position.y);

        Touch(item.position, TouchPhase.Ended);
        Assert.Null(Hint());
    }

    [Fact]
    public void HintAtTheTopEdgeMovesBelowTheItemAndHidingTheItemRemovesIt()
    {
        // Moving the item to 100 units below the top edge leaves no room above it, so the pivot
        // flips to the top and the hint drops 50 units below.
        Window("BuyWindow").Find("ItemContainer").localPosition = new Vector3(0, Screen.height / 2 - 100, 0);
        Touch(item.position, TouchPhase.Began);

        Transform hint = Hint();
        Assert.Equal(new Vector2(0.5f, 1), ((RectTransform)hint).pivot);
        Assert.Equal(item.position.y - 50, hint.position.y);

        // Closing the window that holds the item removes the hint on the next frame.
        Window("BuyWindow").GetComponent<Window>().closeWindow(true);
        Frames(1);
        Assert.Null(Hint());
    }

    [Fact]
    public void TouchOnAnElementOnTopShowsNoHint()
    {
        // A tutorial popup made last sibling covers the item, so the touch brings up no hint.
        gui.TutorialPopup.SetActive(true);
        gui.TutorialPopup.transform.SetAsLastSibling();
        Touch(item.position, TouchPhase.Began);

        Assert.Null(Hint());
    }
}

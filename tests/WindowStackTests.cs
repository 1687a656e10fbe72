/*
 * Checks that the GUI keeps a stack of open windows: opening a second window remembers the first,
 * and an overlay click closes only the top window. When the stack empties, the overlay is hidden.
 */
using UnityEngine;
using Xunit;

public class WindowStackTests : SceneTest
{
    [Fact]
    public void SecondWindowRemembersFirstAndClosingTheLastHidesTheOverlay()
    {
        gui.showWindow("StorageWindow");
        var storage = gui.GetWindow("StorageWindow").GetComponent<Window>();

        // With a single window open, neither the overlay click nor closeWindow hides it.
        Click(gui.transform, "BackgroundOverlay");
        storage.closeWindow();
        Assert.True(storage.gameObject.activeSelf);

        gui.showWindow("WorkshopWindow");
        var workshop = gui.GetWindow("WorkshopWindow").GetComponent<Window>();
        Frames(3);
        Click(gui.transform, "BackgroundOverlay");

        Assert.False(workshop.gameObject.activeSelf);
        Assert.Same(storage.gameObject, gui.CurrentVisibleWindow);
        // The restored window is moved back to the last child, so it is drawn on top.
        Assert.Same(storage.transform, gui.transform.GetChild(gui.transform.childCount - 1));
        Assert.True(gui.backgroundOverlay.activeSelf);

        Click(gui.transform, "BackgroundOverlay");
        Assert.False(storage.gameObject.activeSelf);
        Assert.False(gui.backgroundOverlay.activeSelf);

        gui.showWindow("WorkshopWindow");
        // closeWindow(true) leaves no current visible window.
        workshop.closeWindow(true);
        Assert.Null(gui.CurrentVisibleWindow);
    }
}

/// <summary>
/// Keeps the tutorial's popup above the windows while a tutorial step shows it.
/// </summary>
public class TutorialEngine
{
    public void Process()
    {
        GUIManager gui = GameManager.instance.GUI;
        if (gui.TutorialPopup.activeSelf && gui.CurrentVisibleWindow != null)
        {
            gui.TutorialPopup.transform.SetAsLastSibling();
        }
    }
}

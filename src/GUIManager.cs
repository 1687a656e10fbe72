/*
 * Owns the canvas and its windows, which are inactive direct children looked up by object name.
 * showWindow activates a window, passes it the payload and shows the overlay. When the window has
 * no Animator, showWindow also reports it opened. OnWindowClose hides the overlay again once no
 * child with a Window is active. The rest toggles panels and the floating message and refreshes
 * the bank button's indicator from the game state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The canvas: its windows are children, inactive until shown, found by their name.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public const float ANIM_TEXT_MESSAGE_TIME = 2f;

    public GameObject backgroundOverlay;
    public GameObject TutorialPopup;
    public GameObject safeAreaBottomPanel;
    public GameObject timerIndicators;
    public GameObject advicePanel;
    public GameObject bottomPanel;
    public GameObject speedUpPanel;
    public Text animTextMessage;
    public NormalMode normalMode;
    public ButtonIndicator bankButtonIndicator;

    [HideInInspector]
    public GameObject CurrentVisibleWindow;

    public void showWindow(string name, object payload = null, Action callback = null)
    {
        GameObject window = GetWindow(name);
        // Activating before Init means the window's Awake, such as FinalizeWindow finding its
        // template, has run by the time Init uses it.
        window.SetActive(true);
        window.GetComponent<Window>().Init(payload, callback);
        backgroundOverlay.SetActive(true);
        if (!window.GetComponent<Animator>())
        {
            window.GetComponent<Window>().WindowOpened();
        }
    }

    public GameObject GetWindow(string name)
    {
        // A name without slashes matches direct children only; an unknown name makes Find return
        // null and .gameObject throw.
        return transform.Find(name).gameObject;
    }

    public void OnWindowClose(string name)
    {
        // Children without a Window, such as panels, do not count, so the overlay goes away only
        // when the last window closes.
        bool anyVisible = transform.Cast<Transform>().Any(child => child.gameObject.activeSelf && child.GetComponent<Window>());
        if (!anyVisible)
        {
            backgroundOverlay.SetActive(false);
        }
    }

    public void HideAdvicePanel()
    {
        advicePanel.SetActive(false);
    }

    public void ShowBankWithGold()
    {
        showWindow("BankWindow", BankWindow.TAB_GOLD);
    }

    public void ShowBankWithCrystals()
    {
        showWindow("BankWindow", BankWindow.TAB_CRYSTALS);
    }

    public void ShowAnimTextMessage(Vector3 position, string text)
    {
        animTextMessage.transform.position = position;
        animTextMessage.text = text;
        animTextMessage.gameObject.SetActive(true);
        // Moving the label to the last sibling draws it above the windows.
        animTextMessage.transform.SetAsLastSibling();
        Invoke("HideAnimTextMessage", ANIM_TEXT_MESSAGE_TIME);
    }

    void HideAnimTextMessage()
    {
        animTextMessage.gameObject.SetActive(false);
    }

    public void setMode(int mode)
    {
        // Only mode 1 is handled; any other value changes nothing.
        if (mode == 1)
        {
            GameManager.instance.background.isEditMode = false;
            normalMode.gameObject.SetActive(true);
        }
    }

    public void ShowBottomPanelForCropsAndAnimals(Building building, string itemId, Action onAction)
    {
        // itemId is parsed with Convert.ToInt32, so it must be a numeric string.
        bottomPanel.transform.Find("Icon").GetComponent<Image>().sprite = GameManager.instance.GetImage(GameConfiguration.GetItem(Convert.ToInt32(itemId)).IconName);
        Button button = bottomPanel.transform.Find("Button").GetComponent<Button>();
        // Clearing first keeps only the latest action on the button.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => onAction());
        bottomPanel.SetActive(true);
    }

    public void ShowSpeedUpPanel(Building building)
    {
        speedUpPanel.SetActive(true);
    }

    public void HideAllPanels()
    {
        bottomPanel.SetActive(false);
        speedUpPanel.SetActive(false);
    }

    public void UpdateIndicators()
    {
        int offersNotBought = GameManager.instance.gameState.specialOffers.Count(offer => !offer.IsBought);
        // The number shown is the offers not yet bought, for example 2 when one of three offers
        // has been bought.
        bankButtonIndicator.setState(ButtonIndicator.STATE_GREEN, ButtonIndicator.CONTENT_STATE_NUMBER, offersNotBought);
    }
}

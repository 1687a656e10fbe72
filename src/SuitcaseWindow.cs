/*
 * Shows the suitcase superdeal from the game state's suitcaseSuperdeal: Init fills the count,
 * progress bar, price labels and buttons through UpdateWindow, Update refreshes the countdown each
 * frame and closes the window once the deal is inactive, and BuySuitcase closes the window, logs
 * the crystal count to analytics and starts a store purchase.
 */
using System;

using Object = System.Object;

using UnityEngine;
using UnityEngine.UI;

public class SuitcaseWindow : Window
{

    public Text timerLabel;

    public Button buyButton;
    public Text buyButtonLabel;

    public Button buyButtonDisabled;
    public Text buyButtonDisabledLabel;

    public Text countLabel;

    public GameObject lockImage;

    public ProgressBar.ProgressBarBehaviour progress;

    private int previousTime = 0;

    public override void Init(object payload, System.Action callback)
    {

        base.Init(payload, callback);
        UpdateWindow();
    }

    private void Update()
    {
        // This check runs before the time is read, so an inactive deal closes the window and the
        // timer is not touched.
        if (!GameManager.instance.gameState.suitcaseSuperdeal.IsActive)
        {
            closeWindow(false);
            return;
        }
        int time = GameManager.instance.gameState.suitcaseSuperdeal.TimeRemain;
        if (time != previousTime)
        {
            timerLabel.text = Helpers.SecondsToDDHHMMSS(time, false);
        }
    }

    public void UpdateWindow()
    {
        var suitcase = GameManager.instance.gameState.suitcaseSuperdeal;
        countLabel.text = suitcase.CrystalsCount + "/" + SuitcaseSuperdeal.MAX_CRYSTAL_COUNT;
        lockImage.gameObject.SetActive(suitcase.CrystalsCount < SuitcaseSuperdeal.MIN_CRYSTAL_COUNT);
        Debug.Log("Crystals percent " + (((float)suitcase.CrystalsCount / SuitcaseSuperdeal.MAX_CRYSTAL_COUNT)));
        // Because of 100f the division is done in floating point: with 3 crystals and a maximum of
        // 10, the bar gets 30 instead of an integer 0.
        progress.SetCurrentValue(100f * suitcase.CrystalsCount / SuitcaseSuperdeal.MAX_CRYSTAL_COUNT);

        ItemPackConfiguration configuration = GameConfiguration.GetSuitcase();
        var product = GameManager.instance.GetPurchaseProduct(configuration.id.ToString());
        // If no store product is found, both buttons show the localized prefix followed by a fixed
        // text instead of a price.
        if (product != null)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue("general_buy_for") + " " + product.metadata.localizedPriceString;
            buyButtonDisabledLabel.text = text;
            buyButtonLabel.text = text;
        }
        else
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue("general_buy_for") + "empty $";
            buyButtonLabel.text = text;
            buyButtonDisabledLabel.text = text;
        }

        // CanBuyCrystals sets the buy button and the lock image at the same time, so the lock
        // state set here replaces the one set earlier from the minimum count.
        if (suitcase.CanBuyCrystals)
        {
            buyButton.gameObject.SetActive(true);

            lockImage.SetActive(false);
        }
        else
        {
            buyButton.gameObject.SetActive(false);

            lockImage.SetActive(true);
        }
    }

    public void BuySuitcase()
    {
        ItemPackConfiguration configuration = GameConfiguration.GetSuitcase();
        closeWindow(false);
        AnalyticsProcessor.TrackSuitcase(GameManager.instance.gameState.suitcaseSuperdeal.CrystalsCount);
        // With no store controller, the window is already closed and the event already tracked,
        // but no purchase starts.
        if (GameManager.instance.StoreController != null)
        {
            GameManager.instance.StoreController.InitiatePurchase(configuration.id.ToString());
        }
    }
}

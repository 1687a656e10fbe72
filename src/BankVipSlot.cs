/*
 * Fills one VIP subscription slot in the bank with its name, description, optional bonus lines and
 * either its price or an "active" state. Awake caches the child objects by hierarchy path.
 * BankWindow calls FillSlot on each redraw with the subscription config, the store Product
 * (possibly null) and whether this subscription is the player's active one.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BankVipSlot : MonoBehaviour
{
    public Text title;
    public Text description;
    public Image icon;
    public GameObject feature1;
    public GameObject feature2;
    public Text feature1Text;
    public Text feature2Text;
    public Text price;
    public Text currency;
    public Text period;
    public GameObject activeMark;
    public Text activeText;
    public GameObject prices;

    private void Awake()
    {
        title = transform.Find("Header").GetComponent<Text>();

        description = transform.Find("Subheader").GetComponent<Text>();

        icon = transform.Find("Image").GetComponent<Image>();

        feature1 = transform.Find("Features/Feature1").gameObject;
        feature2 = transform.Find("Features/Feature2").gameObject;

        feature1Text = transform.Find("Features/Feature1/Text1").GetComponent<Text>();
        feature2Text = transform.Find("Features/Feature2/Text1").GetComponent<Text>();

        prices = transform.Find("Prices").gameObject;

        price = transform.Find("Prices/Price/TextPrice").GetComponent<Text>();
        currency = transform.Find("Prices/Price/TextCurrency").GetComponent<Text>();

        period = transform.Find("Prices/Period").GetComponent<Text>();

        activeMark = transform.Find("Check").gameObject;

        activeText = transform.Find("VIP_ActiveText").GetComponent<Text>();
    }

    public void FillSlot(SubscriptionConfiguration subscription, Product product, bool isActive)
    {
        title.text = GameConfiguration.GetTranslation(subscription.name);
        description.text = GameConfiguration.GetTranslation(subscription.description);

        // The time bonus line appears only for a positive time_coef and shows 100 divided by it,
        // truncated. For example, 4 gives "25%".
        if (subscription.time_coef > 0)
        {
            feature1.SetActive(true);

            string timeBonus = (int)(100 / subscription.time_coef) + "%";

            feature1Text.text = LanguageManager.Instance.GetTextValue("subscribe_bonus_time_desc") + timeBonus;
        }
        else
        {
            feature1.SetActive(false);
        }

        // The coin bonus line shows sc_coef as a percentage above 100. For example, a value of 2
        // gives 2*100-100, which is "100%".
        if (subscription.sc_coef > 0)
        {
            feature2.SetActive(true);

            string bonusCoins = (int)(subscription.sc_coef * 100 - 100) + "%";

            feature2Text.text = LanguageManager.Instance.GetTextValue("subscribe_bonus_sc_desc") + bonusCoins;
        }
        else
        {
            feature2.SetActive(false);
        }

        // An active subscription hides the price block and shows the check mark and active text
        // instead.
        if (isActive)
        {
            activeMark.SetActive(true);

            prices.SetActive(false);

            activeText.gameObject.SetActive(true);
        }
        else
        {
            activeMark.SetActive(false);

            prices.SetActive(true);

            activeText.gameObject.SetActive(false);

            // A store product supplies a localized price that includes its currency, so the
            // separate currency label is hidden. Without one, a placeholder price and a "$" label
            // are shown.
            if (!(product is null))
            {
                price.text = product.metadata.localizedPriceString;
                currency.gameObject.SetActive(false);
            }
            else
            {
                price.text = "empty";
                currency.text = "$";
                currency.gameObject.SetActive(true);
            }

            // The duration is followed by a localized unit word, with a leading space.
            period.text = $" {subscription.duration} {LanguageManager.Instance.GetTextValue("event_timer_dd")}";
        }
    }
}

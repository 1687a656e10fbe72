using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// One pack of gold or crystals in the bank: its count, currency art and price.
/// </summary>
public class BankSlot : MonoBehaviour
{
    public Text countText;
    public GameObject goldIcon;
    public GameObject crystalsIcon;
    public Text priceText;

    private void Awake()
    {
        countText = transform.Find("TextProduct/TextCount").GetComponent<Text>();
        goldIcon = transform.Find("TextProduct/IconGold").gameObject;
        crystalsIcon = transform.Find("TextProduct/IconCrystals").gameObject;
        priceText = transform.Find("Price/TextPrice").GetComponent<Text>();
    }

    public void SetSlot(int tab, Product product, ItemPackCostConfiguration cost, ItemPackResultConfiguration result)
    {
        // While the x2 bank action runs, every pack gives twice its count.
        int count = GameManager.instance.HasBankX2Action() ? result.item_count * 2 : result.item_count;
        countText.text = count.ToString();

        goldIcon.SetActive(tab == BankWindow.TAB_GOLD);
        crystalsIcon.SetActive(tab == BankWindow.TAB_CRYSTALS);

        priceText.text = product != null ? product.metadata.localizedPriceString : cost.item_count + " $";
    }
}

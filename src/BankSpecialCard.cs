/*
 * Fills one special-offer card in the bank with its title, icon, item contents and price, or with
 * a bought state. Awake caches the child objects by hierarchy path and keys the illustration icons
 * by action type. BankWindow calls FillOfferInfo each time it redraws, so every branch sets the
 * visibility of each element it controls. FillItem fills one item slot. A store Product switches
 * the price area to the store's localized price, and a null Product falls back to the configured
 * cost with a "$" label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BankSpecialCard : MonoBehaviour
{
    /// <summary>
    /// Number of item slots cached in Awake (Item1 to Item4). The loop in FillOfferInfo indexes
    /// itemObjects up to this bound, so it must match the number of items added there.
    /// </summary>
    const int MAX_PACK_RESULT = 4;
    public Text header;
    public Text subheader;
    public GameObject items;
    public GameObject itemsRow1;
    public GameObject itemsRow2;
    public GameObject item1;
    public GameObject item2;
    public GameObject item3;
    public GameObject item4;
    public GameObject price;
    public Text priceText;
    public Text currencyText;
    public GameObject crossing;
    public GameObject priceNew;
    public Text priceNewText;
    public Text currencyNewText;
    public GameObject done;

    /// <summary>
    /// Item slots in display order: the first two sit in row 1 and the last two in row 2.
    /// </summary>
    public List<GameObject> itemObjects = new List<GameObject>();
    /// <summary>
    /// Illustration icons keyed by the pack action_type they stand for. FillOfferInfo shows only
    /// the entry whose key matches.
    /// </summary>
    public Dictionary<int, GameObject> icons = new Dictionary<int, GameObject>();
    

    private void Awake()
    {
        header = transform.Find("Header").GetComponent<Text>();

        subheader = transform.Find("Subheader").GetComponent<Text>();

        itemsRow1 = transform.Find("Items/IconsRow1").gameObject;
        itemsRow2 = transform.Find("Items/IconsRow2").gameObject;

        item1 = transform.Find("Items/IconsRow1/Item1").gameObject;
        itemObjects.Add(item1);

        item2 = transform.Find("Items/IconsRow1/Item2").gameObject;
        itemObjects.Add(item2);

        item3 = transform.Find("Items/IconsRow2/Item3").gameObject;
        itemObjects.Add(item3);

        item4 = transform.Find("Items/IconsRow2/Item4").gameObject;
        itemObjects.Add(item4);

        price = transform.Find("Price").gameObject;
        priceText = transform.Find("Price/TextPrice").GetComponent<Text>();
        currencyText = transform.Find("Price/TextCurrency").GetComponent<Text>();

        crossing = transform.Find("Price/Crossing").gameObject;

        priceNew = transform.Find("PriceNew").gameObject;
        priceNewText = transform.Find("PriceNew/TextPrice").GetComponent<Text>();
        currencyNewText = transform.Find("PriceNew/TextCurrency").GetComponent<Text>();

        items = transform.Find("Items").gameObject;
        done = transform.Find("Done").gameObject;

        // Each key is an action_type value, and Dictionary.Add throws on a duplicate key.
        var icon1 = transform.Find("icons/s_bank_icon_vip_ill1").gameObject;
        icons.Add(7, icon1);

        var icon2 = transform.Find("icons/s_bank_icon_vip_ill2").gameObject;
        icons.Add(5, icon2);

        var icon3 = transform.Find("icons/s_bank_icon_vip_ill3").gameObject;
        icons.Add(6, icon3);

        var icon4 = transform.Find("icons/s_bank_icon_vip_ill4").gameObject;
        icons.Add(9, icon4);

        var icon5 = transform.Find("icons/s_bank_icon_vip_ill5").gameObject;
        icons.Add(8, icon5);
    }

    public void FillOfferInfo(ItemPackConfiguration packConfiguration, Product product)
    {
        header.text = GameConfiguration.GetTranslation(packConfiguration.name);
        subheader.text = GameConfiguration.GetTranslation(packConfiguration.desc);

        // Shows the icon whose key equals action_type and hides the rest. If no key matches, no
        // illustration is shown.
        foreach (var icon in icons.Keys)
        {
            icons[icon].SetActive(icon == packConfiguration.action_type);
        }

        // A bought pack hides its items and prices and shows only the Done marker.
        if (packConfiguration.IsBought)
        {
            items.SetActive(false);
            price.SetActive(false);
            priceNew.SetActive(false);
            done.SetActive(true);
        }
        else
        {
            items.SetActive(true);
            price.SetActive(true);
            priceNew.SetActive(true);
            done.SetActive(false);

            // These are the pack's result entries, one per item. Only the first MAX_PACK_RESULT of
            // them are displayed.
            List<ItemPackResultConfiguration> list = GameConfiguration.GetItemPackResultConfigurations(packConfiguration.id);

            // Row 1 holds items 0 and 1, and row 2 holds items 2 and 3. For example, with 3
            // results both rows show, and Item4 is hidden by the loop below.
            itemsRow1.SetActive(list.Count > 0);
            itemsRow2.SetActive(list.Count > 2);

            for (int i = 0; i < MAX_PACK_RESULT; i++)
            {
                GameObject item = itemObjects[i];

                item.SetActive(i < list.Count);

                if(i < list.Count)
                {
                    ItemPackResultConfiguration packResult = list[i];

                    FillItem(item, packResult);
                }
            }

            // With a store product, the old-price field shows the first result's coef_money as a
            // truncated percentage (for example, 1.5 gives "150%"). The new price is the store's
            // localized string, which already carries its currency.
            if(!(product is null))
            {
                currencyNewText.gameObject.SetActive(false);
                priceText.text = (int)(list[0].coef_money * 100) + "%";
                priceNewText.text = product.metadata.localizedPriceString;
            }
            else
            {
                currencyNewText.gameObject.SetActive(true);

                currencyText.gameObject.SetActive(true);

                // Without a store product, the pack's configured cost item_count is shown as the
                // new price, with a "$" label.
                ItemPackCostConfiguration itemPackCost = GameConfiguration.GetItemPackCostConfiguration(packConfiguration.id);

                priceNewText.text = itemPackCost.item_count.ToString();
                currencyText.text = "$";
                currencyNewText.text = "$";
            }
        }
    }

    /// <summary>
    /// Sets the slot's sprite from the item's configured icon name and writes the result count into
    /// the TextCount child.
    /// </summary>
    void FillItem(GameObject itemObject, ItemPackResultConfiguration packResult)
    {
        Image itemImage = itemObject.GetComponent<Image>();
        Text itemCount = itemObject.transform.Find("TextCount").GetComponent<Text>();

        ItemConfiguration itemConfig = GameConfiguration.GetItem(packResult.item_id);
        itemImage.sprite = GameManager.instance.GetImage(itemConfig.IconName);

        itemCount.text = packResult.item_count.ToString();
    }
}

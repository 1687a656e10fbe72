/*
 * Lists a building's finalize cost in a window. Awake finds the container and hides the template
 * item. Init stores the UserBuilding passed as payload and rebuilds the list, cloning the template
 * once per cost row with the item's icon and a have/need count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The window to finish a building under construction: its finalize cost beside the warehouse's
/// count of each item.
/// </summary>
public class FinalizeWindow : Window
{
    private GameObject _itemsContainer;
    private GameObject _exampleItem;

    private UserBuilding _userBuilding;

    void Awake()
    {
        _itemsContainer = transform.Find("ItemContainer").gameObject;
        _exampleItem = transform.Find("ItemContainer/Item").gameObject;
        _exampleItem.SetActive(false);
    }

    public override void Init(object payload, System.Action callback)
    {
        base.Init(payload, callback);

        // The payload must be a UserBuilding; the cast throws for anything else.
        _userBuilding = (UserBuilding)payload;

        UpdateWindow();
    }

    public void UpdateWindow()
    {
        Helpers.RemoveAllInactiveChildren(_itemsContainer);

        List<BuildingFinalizeCostConfiguration> cost = GameConfiguration.GetBuildingFinalizeCost(_userBuilding.building_id);
        foreach (var item in cost)
        {
            GameObject newItem = Instantiate(_exampleItem, _itemsContainer.transform);
            newItem.SetActive(true);
            newItem.GetComponent<Image>().sprite = GameManager.instance.GetImage(GameConfiguration.GetItem(item.item_id).IconName);
            // Shows the warehouse count over the required count, for example 3/5 when the
            // warehouse holds 3 of an item that costs 5.
            newItem.transform.Find("Text").GetComponent<Text>().text = GameManager.instance.gameState.GetWarehouseCount(item.item_id) + "/" + item.item_count;
        }
    }
}

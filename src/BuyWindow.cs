/*
 * Shows a list of items to purchase with their total price, and lets the player either pay for all
 * of them or watch a video ad to receive one random unit at a time. Init stores the item list and
 * the purchase callback, then UpdateBuyInfo rebuilds the item cards from a hidden template. The ad
 * path shrinks that same list until it is empty and then fires the callback. Ad purchases are
 * capped per day by a counter and a start time kept in the game state.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class BuyWindow : Window
{
    private GameObject _itemsContainer;
    private GameObject _exampleItem;
    private GameObject _buyButton;

    private GameObject _greenButton;

    private GameObject _adButton;

    private Text _countLabel;

    private List<UserItem> _items;

    private System.Action _onBuy;

    /// <summary>
    /// When false, closeWindow skips switching the GUI back to mode 1 in edit mode; onAction and
    /// the ad callback clear it only around their own immediate close.
    /// </summary>
    private bool setNormalMode = true;

    void Awake()
    {
        _itemsContainer = transform.Find("ItemContainer").gameObject;
        _exampleItem = transform.Find("ItemContainer/Item").gameObject;
        // The template stays inactive, so it is skipped when UpdateBuyInfo clears the container
        // and is only ever cloned.
        _exampleItem.SetActive(false);
        _greenButton = transform.Find("Buttons/GreenButton").gameObject;

        _countLabel = transform.Find("Buttons/GreenButton/Count").GetComponent<Text>();


        _adButton = transform.Find("Buttons/VideoAdButton").gameObject;
        _adButton.SetActive(false);
    }

    public override void Init(object payload, System.Action callback)
    {
        base.Init(payload, callback);

        _items = (List<UserItem>)payload;
        _onBuy = callback;

        UpdateBuyInfo();
    }

    public void UpdateBuyInfo()
    {
        // Availability is rechecked on each rebuild, so the ad button disappears once the daily
        // cap is reached or only item_id 2 entries remain.
        _adButton.SetActive(AdsHelpers.HasVideoToPlay(false) && CanBuyForAd());

        //CLEAN OLD ITEMS
        foreach (Transform t in _itemsContainer.transform){

            // Only active children are clones; Destroy takes effect at the end of the frame, so
            // removing them while iterating the container does not disturb the loop.
            if (t.gameObject.activeSelf)
            {
                Destroy(t.gameObject);
            }
        }

        //CREATE NEW ITEMS
        for (int i = 0; i < _items.Count; i++)
        {
            GameObject newItem = Instantiate(_exampleItem, _itemsContainer.transform);
            newItem.SetActive(true);

            newItem.GetComponent<Image>().sprite = GameManager.instance.GetImage(GameConfiguration.GetItem(_items[i].item_id).IconName);
            newItem.transform.Find("Text").GetComponent<Text>().text = _items[i].item_count.ToString();

            newItem.GetComponent<ItemWithHint>().Init(GameConfiguration.GetItem(_items[i].item_id), newItem.GetComponent<RectTransform>());
        }

        _countLabel.text = Helpers.GetItemsCost(_items).ToString();
        // The label is rebuilt before the button so the button's layout sees the new size of the
        // price text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_countLabel.transform as RectTransform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(_greenButton.transform as RectTransform);
    }

    public void OnBuyForAd()
	{
		AdsHelpers.PlayVideo(delegate
		{
			// Entries with item_id 2 are never handed out for an ad, so the random pick is made
			// only among the indexes of the other entries.
			List<int> itemIndexes = new List<int>();
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].item_id != 2)
				{
					itemIndexes.Add(i);
				}
			}
			int itemIndex = itemIndexes[Random.Range(0, itemIndexes.Count)];
			UserItem userItem = _items[itemIndex];
			GameManager.instance.gameState.addWarehouse(userItem.item_id, 1);
			// One ad grants one unit: an entry with item_count 3 drops to 2 and stays, while an
			// entry with item_count 1 drops to 0 and is removed from the list.
			userItem.item_count--;
			if (userItem.item_count == 0)
			{
				_items.RemoveAt(itemIndex);
			}
			IncreaseForAdCount();
			if (_items.Count == 0)
			{
				if (_onBuy != null)
				{
					// Cleared so this close does not switch the GUI mode before the purchase
					// callback runs.
					setNormalMode = false;
					closeWindow(immediately: true);
					setNormalMode = true;
					_onBuy();
				}
			}
			else
			{
				UpdateBuyInfo();
			}
			GameObject window = GameManager.instance.GUI.GetWindow("FinalizeWindow");
			// An open FinalizeWindow is refreshed because the warehouse grant changes what it
			// shows.
			if (window.activeSelf)
			{
				window.GetComponent<FinalizeWindow>().UpdateWindow();
			}
		});
	}

    bool CanBuyForAd()
    {
        //Проверка на то, что все покупки  сестем вещами - не покупается. Нужно хотябы что-то.

		bool onlyStars = true;
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].item_id != 2)
				onlyStars = false;
        }

		if (onlyStars)
			return false;

        //если с первой покупки на рекламу прошло больше суток, счиающик сбрасывается
        bool isDayOver = (Helpers.GetCurrentTime() - GameManager.instance.gameState.firstBuyForAdTime) > 86400L;

        if(isDayOver)
        {
            //time is runned out ->set default values
            GameManager.instance.gameState.buyForAdCount = 0;
            Debug.Log("DAY IS OVER");
            return true;
        }

        // The daily cap comes from configuration by user level; for example, a cap of 3 allows
        // purchases while buyForAdCount is 0, 1 or 2.
        int currentPossibleBuyPerDay = GameConfiguration.GetItemForAdCount(GameManager.instance.gameState.getUserLevel());
        Debug.Log("BUY COUNT " + GameManager.instance.gameState.buyForAdCount);
        return GameManager.instance.gameState.buyForAdCount < currentPossibleBuyPerDay;
    }

    void IncreaseForAdCount()
    {
        // The start is stamped only on the first purchase of a window, so later purchases do not
        // push the day boundary forward.
        if(GameManager.instance.gameState.buyForAdCount == 0 || GameManager.instance.gameState.firstBuyForAdTime == 0)
            GameManager.instance.gameState.firstBuyForAdTime = Helpers.GetCurrentTime();
        GameManager.instance.gameState.buyForAdCount++;
    }

    public void onAction(bool bought)
    {
        setNormalMode = false;
        closeWindow(immediately: true);
        setNormalMode = true;
        if(bought)
        {
            // The window is already closed before paying; the items are added and _onBuy is
            // invoked only from the success callback of TryToBuy, with the item cost converted to
            // crystals.
            GameManager.instance.gameState.TryToBuy(Helpers.CrystalsToCost(Helpers.GetItemsCost(_items)), "BuyWindow", "0", delegate
                                                    {
                GameManager.instance.gameState.AddItems(_items, "BuyWindow", 0, GameManager.instance.atFriendsFarm);

                if(_onBuy != null)
                    _onBuy();

            }, true, GameManager.instance.atFriendsFarm);
        }
    }

    public override void closeWindow(bool immediately = false)
    {
        // Immediate closes bypass CanBeClosed, which both purchase paths rely on.
        if (!immediately && !this.CanBeClosed)
        {
            return;
        }
        base.closeWindow(immediately);

        if(setNormalMode && GameManager.instance.background.isEditMode)
            GameManager.instance.GUI.setMode(1);
    }
}

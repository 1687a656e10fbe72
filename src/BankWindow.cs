/*
 * Runs the bank window with four tabs (gold, crystals, VIP and special offers). Each tab redraws
 * its content from game configuration, store products and the player's game state. Init opens on
 * the tab passed in the payload, or shows a wait text while purchasing is not initialized.
 * RedrawSlots dispatches on _currentTab to DrawStandard, DrawVIP or DrawSpecial. Each of these
 * rebinds the buttons to StoreController.InitiatePurchase. Update refreshes the special-offer
 * countdown, and a one-time coroutine redraws the bank when the x2 bank action ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BankWindow : Window {
    /// <summary>
    /// Tab ids double as indices into _activeTabs and _inactiveTabs, which Awake fills in this same
    /// order.
    /// </summary>
    public const int TAB_GOLD = 0;
    public const int TAB_CRYSTALS = 1;
    public const int TAB_VIP = 2;
    public const int TAB_SPECIAL = 3;

    GameObject _tabGoldInactive;
    GameObject _tabGoldActive;
    GameObject _tabCrystalsInactive;
    GameObject _tabCrystalsActive;
    GameObject _tabVipActive;
    GameObject _tabVipInactive;
    GameObject _tabSpecialActive;
    GameObject _tabSpecialInactive;
    /// <summary>
    /// Parallel lists: index i holds the highlighted and plain versions of tab i, and exactly one
    /// of the pair is shown per tab.
    /// </summary>
    List<GameObject> _activeTabs;
    List<GameObject> _inactiveTabs;

    GameObject _firstRow;
    GameObject _secondRow;

    GameObject _contentVIP;
    GameObject _contentSpecial;

    BankVipSlot _VIPSilverSlot;
    BankVipSlot _VIPGoldSlot;

    GameObject _slotAd;

    /// <summary>
    /// Six pack slots: three in Content1 and three in Content2, in display order.
    /// </summary>
    List<GameObject> _slots = new List<GameObject>();

    List<BankSpecialCard> _specialOffers = new List<BankSpecialCard>();
    BankSpecialCard _special1;
    BankSpecialCard _special2;
    BankSpecialCard _special3;

    GameObject _waitText;

    GameObject _timer;
    Text _countdownTimer;

    /// <summary>
    /// Starts at 0, which is TAB_GOLD, until SwitchTab sets it.
    /// </summary>
    int _currentTab;

    System.Action _callback;

    /// <summary>
    /// Last remaining-seconds value drawn, used to skip redrawing the countdown text on frames
    /// where it has not changed.
    /// </summary>
    int _previousOfferTime = 0;

    /// <summary>
    /// Set on the first Init that sees an active x2 action. It is not cleared in this class, so the
    /// end-of-action coroutine is scheduled at most once per window instance.
    /// </summary>
    bool _x2EndCoroutineCreated = false;

    private void Awake() {
        _activeTabs = new List<GameObject>();
        _inactiveTabs = new List<GameObject>();

        _tabGoldInactive = transform.Find("TabGoldPassive").gameObject;
        _inactiveTabs.Add(_tabGoldInactive);
        _tabGoldActive = transform.Find("TabGoldActive").gameObject;
        _activeTabs.Add(_tabGoldActive);
        _tabCrystalsInactive = transform.Find("TabCrystalsPassive").gameObject;
        _inactiveTabs.Add(_tabCrystalsInactive);
        _tabCrystalsActive = transform.Find("TabCrystalsActive").gameObject;
        _activeTabs.Add(_tabCrystalsActive);
        _tabVipInactive = transform.Find("TabVipPassive").gameObject;
        _inactiveTabs.Add(_tabVipInactive);
        _tabVipActive = transform.Find("TabVipActive").gameObject;
        _activeTabs.Add(_tabVipActive);
        _tabSpecialInactive = transform.Find("TabSpecialPassive").gameObject;
        _inactiveTabs.Add(_tabSpecialInactive);
        _tabSpecialActive = transform.Find("TabSpecialActive").gameObject;
        _activeTabs.Add(_tabSpecialActive);

        _firstRow = transform.Find("Content1").gameObject;
        _secondRow = transform.Find("Content2").gameObject;

        _contentVIP = transform.Find("ContentVIP").gameObject;

        _contentSpecial = transform.Find("ContentPacks").gameObject;

        _slots.Add(transform.Find("Content1/Slot1").gameObject);
        _slots.Add(transform.Find("Content1/Slot2").gameObject);
        _slots.Add(transform.Find("Content1/Slot3").gameObject);
        _slots.Add(transform.Find("Content2/Slot4").gameObject);
        _slots.Add(transform.Find("Content2/Slot5").gameObject);
        _slots.Add(transform.Find("Content2/Slot6").gameObject);

        _slotAd = transform.Find("Content1/SlotAd").gameObject;

        _VIPSilverSlot = transform.Find("ContentVIP/Slot1").GetComponent<BankVipSlot>();
        _VIPGoldSlot = transform.Find("ContentVIP/Slot2").GetComponent<BankVipSlot>();

        _special1 = transform.Find("ContentPacks/Slot1").GetComponent<BankSpecialCard>();
        _specialOffers.Add(_special1);
        _special2 = transform.Find("ContentPacks/Slot2").GetComponent<BankSpecialCard>();
        _specialOffers.Add(_special2);
        _special3 = transform.Find("ContentPacks/Slot3").GetComponent<BankSpecialCard>();
        _specialOffers.Add(_special3);

        _timer = transform.Find("ContentPacks/Timer").gameObject;
        _countdownTimer = transform.Find("ContentPacks/Timer/TextTimer").GetComponent<Text>();

        _waitText = transform.Find("TextWait").gameObject;
    }

    /// <summary>
    /// Only the special tab has a countdown. The text is rewritten only when the whole-second
    /// difference changes, so roughly once per second rather than every frame.
    /// </summary>
    private void Update() {
        if (_currentTab == TAB_SPECIAL) {
            var nextTime = GameManager.instance.NextSpecialOffersTime - Helpers.GetCurrentTime();

            if (nextTime != _previousOfferTime)
            {
                _previousOfferTime = nextTime;
				_countdownTimer.text = Helpers.SecondsToHHMMSS(GameManager.instance.NextSpecialOffersTime - Helpers.GetCurrentTime());
            }
        }
    }

    public override void Init(object payload, System.Action callback) {
        base.Init(payload, callback);

        _callback = callback;

        // Until the store is initialized, no tab or content is shown, only the wait text.
        // UpdateBank repeats this check later.
        if (GameManager.instance.purchaseInitialized == false) {
            DeactivateTabs();
            HideSlots();

            _waitText.SetActive(true);
        } else {
            _waitText.SetActive(false);

            // A non-int payload leaves _currentTab at its previous value without redrawing.
            if (payload is int) {
                int tabId = (int)payload;

                SwitchTab(tabId);
            }

            if (GameManager.instance.HasBankX2Action() && !_x2EndCoroutineCreated) {
                _x2EndCoroutineCreated = true;

                // The end time comes from the custom variable bank_x2_finish, compared with
                // Helpers.GetCurrentTime. For example, finish 1000 at current time 940 gives a
                // 60-second wait. A zero or negative remainder schedules nothing.
                int finishTime = Convert.ToInt32(GameConfiguration.GetCustomVariable("bank_x2_finish"));

                int currentTime = Helpers.GetCurrentTime();

                int remainSeconds = finishTime - currentTime;

                if (remainSeconds > 0) {
                    StartCoroutine(OnBankX2End(remainSeconds));
                }
            }
        }
    }

    /// <summary>
    /// Waits in scaled game time, then redraws the bank so content from the x2 action is refreshed.
    /// </summary>
    private IEnumerator OnBankX2End(int remainSeconds) {
        yield return new WaitForSeconds(remainSeconds);

        UpdateBank();
    }

    /// <summary>
    /// The loop covers the four tab ids 0 to 3, so an id outside that range highlights no tab, and
    /// RedrawSlots matches no case.
    /// </summary>
    public void SwitchTab(int tabId) {
        _currentTab = tabId;

        for (int i = 0; i < 4; i++) {
            GameObject tabActive = _activeTabs[i];
            GameObject tabInactive = _inactiveTabs[i];

            tabActive.SetActive(i == tabId);
            tabInactive.SetActive(!(i == tabId));
        }

        RedrawSlots();
    }

    void DeactivateTabs() {
        for (int i = 0; i < 4; i++) {
            GameObject tabActive = _activeTabs[i];
            GameObject tabInactive = _inactiveTabs[i];

            tabActive.SetActive(false);
            tabInactive.SetActive(false);
        }
    }

    /// <summary>
    /// Hides every content area and the special-offer timer while the store is not ready.
    /// </summary>
    void HideSlots() {
        _firstRow.SetActive(false);
        _secondRow.SetActive(false);

        _contentVIP.SetActive(false);
        _contentSpecial.SetActive(false);

        _timer.SetActive(false);
    }

    void RedrawTabs() {
        for (int i = 0; i < 4; i++) {
            GameObject tabActive = _activeTabs[i];
            GameObject tabInactive = _inactiveTabs[i];

            tabActive.SetActive(i == _currentTab);
            tabInactive.SetActive(!(i == _currentTab));
        }
    }

    /// <summary>
    /// Redraws the current tab's content first, then applies the store-ready check: it either hides
    /// everything behind the wait text or restores the tab highlights and redraws again.
    /// </summary>
    public void UpdateBank() {
        RedrawSlots();

        if (GameManager.instance.purchaseInitialized == false) {
            DeactivateTabs();
            HideSlots();

            _waitText.SetActive(true);
        } else {
            RedrawTabs();
            RedrawSlots();

            _waitText.SetActive(false);
        }
    }

    /// <summary>
    /// The gold and crystals tabs share the two slot rows and differ only in which packs
    /// DrawStandard selects. The special tab leaves the timer to DrawSpecial, which shows it only
    /// when offers exist.
    /// </summary>
    public void RedrawSlots() {
        switch (_currentTab) {
            case TAB_CRYSTALS:
            case TAB_GOLD:
                _firstRow.SetActive(true);
                _secondRow.SetActive(true);

                _contentVIP.SetActive(false);

                _contentSpecial.SetActive(false);

                _timer.SetActive(false);

                DrawStandard();
                break;
            case TAB_VIP:
                _firstRow.SetActive(false);
                _secondRow.SetActive(false);

                _contentVIP.SetActive(true);

                _contentSpecial.SetActive(false);

                _timer.SetActive(false);

                DrawVIP();
                break;
            case TAB_SPECIAL:
                _firstRow.SetActive(false);
                _secondRow.SetActive(false);

                _contentVIP.SetActive(false);

                _contentSpecial.SetActive(true);

                DrawSpecial();
                break;
        }
    }

    void DrawVIP() {

        // Subscription type 1 fills the silver slot and type 2 the gold slot.
        SubscriptionConfiguration silver = GameConfiguration.GetSubscriptionByType(1);
        SubscriptionConfiguration gold = GameConfiguration.GetSubscriptionByType(2);

        Product productSilver = GameManager.instance.GetPurchaseProduct(silver.stringId);
        Product productGold = GameManager.instance.GetPurchaseProduct(gold.stringId);

        UserSubscription activeSub = GameManager.instance.gameState.GetActiveSubscription();

        // With no active subscription, the id compared against is 0.
        int activeSubId = activeSub is null
            ? 0
            : activeSub.subscriptionId;

        bool isSilverActive = silver.id == activeSubId;
        bool isGoldActive = gold.id == activeSubId;

        _VIPSilverSlot.FillSlot(silver, productSilver, isSilverActive);
        _VIPGoldSlot.FillSlot(gold, productGold, isGoldActive);

        Button VIPSilverButton = _VIPSilverSlot.GetComponent<Button>();
        Button VIPGoldButton = _VIPGoldSlot.GetComponent<Button>();

        // Listeners are cleared before rebinding because DrawVIP runs on every redraw, and
        // AddListener would otherwise stack duplicate handlers.
        VIPSilverButton.onClick.RemoveAllListeners();
        VIPGoldButton.onClick.RemoveAllListeners();

        // While any subscription is active, a tap on a non-active slot shows a floating alert at
        // the button instead of buying. The active slot gets no listener, so tapping it does
        // nothing.
        if (GameManager.instance.gameState.HasActiveSubscriptions()) {
            if (!isSilverActive) {
                VIPSilverButton.onClick.AddListener(() => {
                    GameManager.instance.GUI.ShowAnimTextMessage(VIPSilverButton.gameObject.transform.position, LanguageManager.Instance.GetTextValue("subscribe_alert"));
                });
            }

            if (!isGoldActive) {
                VIPGoldButton.onClick.AddListener(() => {
                    GameManager.instance.GUI.ShowAnimTextMessage(VIPGoldButton.gameObject.transform.position, LanguageManager.Instance.GetTextValue("subscribe_alert"));
                });
            }
        } else {
            // With no active subscription, each slot buys its own product by stringId. The tap is
            // ignored if the store controller is null.
            VIPSilverButton.onClick.AddListener(() => {
                if (GameManager.instance.StoreController != null)
                {
                    GameManager.instance.StoreController.InitiatePurchase(silver.stringId);
                }
            });

            VIPGoldButton.onClick.AddListener(() => {
                if (GameManager.instance.StoreController != null)
                {
                    GameManager.instance.StoreController.InitiatePurchase(gold.stringId);
                }
            });
        }
    }

    void DrawSpecial() {
        // With no offers, the method returns before the timer and cards are touched, so they keep
        // whatever state they had.
        if (GameManager.instance.gameState.specialOffers is null || GameManager.instance.gameState.specialOffers.Count == 0)
        {
            Debug.Log("");
            return;
        }

        _timer.SetActive(true);

        // Up to three offer cards are filled, one per offer in list order, and cards beyond the
        // offer count are hidden. The store product id is the pack id as a string.
        for (int i = 0; i < 3; i++)
        {
            _specialOffers[i].gameObject.SetActive(i < GameManager.instance.gameState.specialOffers.Count);
            if (i >= GameManager.instance.gameState.specialOffers.Count)
                continue;

            ItemPackConfiguration itemPack = GameManager.instance.gameState.specialOffers[i];
            BankSpecialCard offer = _specialOffers[i];

            Product product = GameManager.instance.GetPurchaseProduct(itemPack.id.ToString());

            offer.FillOfferInfo(itemPack, product);

            // Handlers are cleared on every redraw. A bought pack gets none, so tapping it does
            // nothing.
            offer.GetComponent<Button>().onClick.RemoveAllListeners();

            if (!itemPack.IsBought)
            {
                Button button = offer.GetComponent<Button>();

                button.onClick.AddListener(() => {
                    if (GameManager.instance.StoreController != null)
                    {
                        GameManager.instance.StoreController.InitiatePurchase(itemPack.id.ToString());
                    }
                });
            }
        }
    }

    void DrawStandard() {
        // The player level selects which result tier of each pack is shown.
        int userLevel = GameManager.instance.alwaysMyGameState.getUserLevel(-1, false);

        // Gold packs are ids up to 6 and crystal packs are ids 7 to 12.
        List<ItemPackConfiguration> itemPacks = GameConfiguration.itemPackConfiguration.list
                 .Where(itemPack => _currentTab == TAB_GOLD && (itemPack.id <= 6) || (_currentTab == TAB_CRYSTALS && (itemPack.id >= 7 && itemPack.id <= 12)))
                 .ToList();

        List<int> itemPacksIds = itemPacks.Select(itemPack => itemPack.id).ToList();

        List<ItemPackCostConfiguration> itemPackCosts = GameConfiguration.itemPackCostConfiguration.list
            .Where(itemPackCost => itemPacksIds.Contains(itemPackCost.item_pack_id))
            .ToList();

        // Keeps only results whose inclusive level range contains the player's level. For example,
        // level 10 matches a range of 5 to 15 but not 11 to 20.
        List<ItemPackResultConfiguration> itemPackResults = GameConfiguration.itemPackResultConfiguration.list
            .Where(itemPackResult => itemPacksIds.Contains(itemPackResult.item_pack_id) 
                && (userLevel >= itemPackResult.min_user_level)
                && (userLevel <= itemPackResult.max_user_level))
            .ToList();

        bool isAdVisible = false;

        // The ad slot appears only on the crystals tab when a rewarded video is available. It sits
        // in Content1, and the loop below hides the third pack slot to make room for it.
        if (_currentTab == TAB_CRYSTALS && AdsHelpers.HasVideoToPlay(false)) {
            isAdVisible = true;

            _slotAd.SetActive(true);

            Text adCount = _slotAd.transform.Find("TextProduct/TextCount").GetComponent<Text>();
            adCount.text = GameConfiguration.GetCustomVariable("bank_ad_reward");

            _slotAd.GetComponent<Button>().onClick.RemoveAllListeners();
            _slotAd.GetComponent<Button>().onClick.AddListener(() => {
                // After the video, the reward is item id 3 with the bank_ad_reward count. It is
                // added to the game state, animated from the ad slot, and then the slots are
                // redrawn so the ad slot reflects the new video availability.
                AdsHelpers.PlayVideo(() => {
                    List<ItemWithCount> itemToReward = new List<ItemWithCount>() { new ItemWithCount { item_id = 3, item_count = Convert.ToInt32(GameConfiguration.GetCustomVariable("bank_ad_reward")) } };

                    GameManager.instance.gameState.AddItems(itemToReward, "Unknown", 0, false);

                    FlyingIcon.AnimateIcons(itemToReward, _slotAd.transform);

                    AdsHelpers.AfterReward();

                    RedrawSlots();
                });
            });
        } else {
            _slotAd.SetActive(false);
        }

        // slotIndex advances only for filled slots, so the same position is read from itemPacks,
        // itemPackCosts and itemPackResults. This pairs the three lists by order. For example,
        // with the ad visible, slots 0, 1, 3, 4 and 5 get packs 0 to 4, and slot 2 stays hidden.
        int slotIndex = 0;

        for (int i = 0; i< _slots.Count; i++) {
            if (isAdVisible && i == 2) {
                _slots[i].SetActive(false);
            } else {
                Product product = GameManager.instance.GetPurchaseProduct(itemPacks[slotIndex].id.ToString());

                _slots[i].SetActive(true);
                _slots[i].GetComponent<BankSlot>().SetSlot(_currentTab, product, itemPackCosts[slotIndex], itemPackResults[slotIndex]);

                // The lambda captures this copy, not slotIndex, so each button keeps its own pack
                // position after slotIndex moves on.
                int packId = slotIndex;

                _slots[i].GetComponent<Button>().onClick.RemoveAllListeners();

                _slots[i].GetComponent<Button>().onClick.AddListener(() => {
                    if (GameManager.instance.StoreController != null)
                    {
                        GameManager.instance.StoreController.InitiatePurchase(itemPacks[packId].id.ToString());
                    }
                });

                slotIndex++;
            }
        }
    }
}

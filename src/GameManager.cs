/*
 * Sets up the game when the scene activates. Awake makes this the global instance, loads language
 * and configuration, creates a new player's state and starts the store with every pack and
 * subscription id. Start begins the suitcase deal, builds the farm and picks special offers, and
 * Update picks new ones whenever their period runs out. Store readiness and new offers both
 * refresh the bank window, but only while it is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The root of the scene: loads the game's data, holds the player's state and the store.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public GUIManager GUI;
    public Location location;
    public Background background;

    public GameState gameState;
    public GameState alwaysMyGameState;
    public bool atFriendsFarm = false;

    public TutorialEngine TutorialEngine;
    public AdviceManager AdviceManager;

    public IStoreController StoreController;
    public bool purchaseInitialized = false;

    public int NextSpecialOffersTime;

    private Dictionary<string, Sprite> _images = new Dictionary<string, Sprite>();

    void Awake()
    {
        // This is set first because the rest of the game reaches this object through
        // GameManager.instance.
        instance = this;

        LanguageHelper.InitLanguage();
        // Configuration must be loaded before anything reads it, including the product ids built
        // below.
        GameConfiguration.Load();

        gameState = GameState.CreateNewPlayer();
        // Both fields hold the same object at start-up.
        alwaysMyGameState = gameState;
        WorkshopBonus.GenerateNewItem();

        TutorialEngine = new TutorialEngine();
        AdviceManager = new AdviceManager();

        // Product ids are the pack ids as text, followed by the subscriptions' string ids.
        var productIds = GameConfiguration.itemPackConfiguration.list.Select(pack => pack.id.ToString())
            .Concat(GameConfiguration.subscriptions.list.Select(subscription => subscription.stringId));
        StandInStore.Initialize(productIds, OnStoreInitialized);
    }

    void Start()
    {
        gameState.suitcaseSuperdeal.StartNew();
        // Buildings are made in Start, after Awake has loaded the configuration and the player's
        // buildings.
        location.CreateBuildings(gameState.buildings);
        PickSpecialOffers();
    }

    void Update()
    {
        if (Helpers.GetCurrentTime() >= NextSpecialOffersTime)
        {
            PickSpecialOffers();
        }
    }

    void OnStoreInitialized(IStoreController controller)
    {
        StoreController = controller;
        purchaseInitialized = true;
        UpdateOpenBank();
    }

    void UpdateOpenBank()
    {
        GameObject bank = GUI.GetWindow("BankWindow");
        if (bank.activeSelf)
        {
            bank.GetComponent<BankWindow>().UpdateBank();
        }
    }

    void PickSpecialOffers()
    {
        var specialPacks = GameConfiguration.itemPackConfiguration.list.Where(pack => pack.action_type >= 5 && pack.action_type <= 9).ToList();
        // Ordering by a random key shuffles the packs; at most three are kept, fewer if fewer
        // packs qualify.
        gameState.specialOffers = specialPacks.OrderBy(pack => UnityEngine.Random.Range(0f, 1f)).Take(3).ToList();
        // The next pick is the current time plus special_offers_period; for example, a time of
        // 1000 and a period of 3600 give 4600.
        NextSpecialOffersTime = Helpers.GetCurrentTime() + Convert.ToInt32(GameConfiguration.GetCustomVariable("special_offers_period"));
        GUI.UpdateIndicators();
        UpdateOpenBank();
    }

    public Product GetPurchaseProduct(string id)
    {
        // Returns null until the store has initialized.
        return StoreController == null ? null : StoreController.products.WithID(id);
    }

    public bool HasBankX2Action()
    {
        // A missing bank_x2_finish reads as 0.
        return Convert.ToInt32(GameConfiguration.GetCustomVariable("bank_x2_finish")) > Helpers.GetCurrentTime();
    }

    public int GetRemainTime25Action()
    {
        // The result is negative once the finish time has passed.
        return Convert.ToInt32(GameConfiguration.GetCustomVariable("action25_finish")) - Helpers.GetCurrentTime();
    }

    public int GetRunning25ActionItemId()
    {
        return Convert.ToInt32(GameConfiguration.GetCustomVariable("action25_item_id"));
    }

    public Sprite GetImage(string name)
    {
        Sprite sprite;
        // Each name's sprite is created once and then served from _images.
        if (!_images.TryGetValue(name, out sprite))
        {
            sprite = new Sprite(name);
            _images[name] = sprite;
        }
        return sprite;
    }
}

/*
 * Holds the player's saved farm state and the rules that move items in and out of the warehouse
 * dictionary, which maps item id to count. Item 2 is also the experience total: AddItems re-runs
 * getUserLevel when it arrives, which raises lastSeenLevel and opens the level-up window once per
 * new level. TryToBuy checks every cost against stock before deducting anything, so a purchase is
 * all or nothing. TryToCollect refuses rewards that would push valuable items past the warehouse
 * building's capacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's data: farm buildings, warehouse, level, timers of the farm's bonuses.
/// </summary>
[Serializable]
public class GameState
{
    /// <summary>
    /// Building type that TryToCollect looks up to read the storage capacity from its
    /// configuration's specific_1.
    /// </summary>
    public const int WAREHOUSE_TYPE = 2;

    public List<UserBuilding> buildings = new List<UserBuilding>();
    /// <summary>
    /// Item id to count; ids never stored read as 0 through GetWarehouseCount.
    /// </summary>
    public Dictionary<int, int> warehouse = new Dictionary<int, int>();
    public List<UserSubscription> subscriptions = new List<UserSubscription>();
    public List<ItemPackConfiguration> specialOffers = new List<ItemPackConfiguration>();
    public List<int> UnwatchedBuildingGroupTypes = new List<int>();
    public SuitcaseSuperdeal suitcaseSuperdeal = new SuitcaseSuperdeal();
    public HeroQuests heroQuests = new HeroQuests();
    public TreesHolder treesHolder = new TreesHolder();
    public AchievementCounter achievementCounter = new AchievementCounter();

    public int lastSeenLevel = 1;
    public int firstBuyForAdTime;
    public int buyForAdCount;
    public int nextRockPlantCooldown;
    public int nextWorkshopTime;
    public int nextWorkshopItem;

    public static GameState CreateNewPlayer()
    {
        var state = new GameState();
        foreach (var building in GameConfiguration.newPlayerBuildings)
        {
            state.buildings.Add(new UserBuilding { id = building.id, building_id = building.building_id, Finalized = building.Finalized });
        }
        foreach (var item in GameConfiguration.newPlayerItems)
        {
            state.addWarehouse(item.item_id, item.item_count);
        }
        // Passing false works out the starting level without a level-up window, and -1 means read
        // item 2 from the warehouse.
        state.lastSeenLevel = state.getUserLevel(-1, false);
        return state;
    }

    public UserBuilding GetBuildingByType(int type)
    {
        // First match in list order, or null when the player has no building of that type.
        return buildings.FirstOrDefault(building => building.configuration.type == type);
    }

    public int GetWarehouseCount(int itemId)
    {
        int count;
        return warehouse.TryGetValue(itemId, out count) ? count : 0;
    }

    public void addWarehouse(int itemId, int count)
    {
        // Absent ids start from 0; a negative count subtracts, which is how TryToBuy pays.
        warehouse[itemId] = GetWarehouseCount(itemId) + count;
    }

    public void AddItems(IEnumerable<ItemWithCount> items, string source, int sourceId, bool atFriendsFarm)
    {
        bool experienceAdded = false;
        foreach (var item in items.ToList())
        {
            addWarehouse(item.item_id, item.item_count);
            // Item 2 is the experience item, so any gain of it triggers one level check after all
            // items are added.
            experienceAdded |= item.item_id == 2;
        }
        if (experienceAdded)
        {
            getUserLevel();
        }
    }

    public int getUserLevel(int experience = -1, bool checkLevelUp = true)
    {
        if (experience == -1)
        {
            experience = GetWarehouseCount(2);
        }
        // Picks the highest threshold not above the experience: with thresholds 0, 100 and 250 and
        // 180 experience, the level at 100 wins. Last throws when no threshold is that low.
        var level = GameConfiguration.levels.list.Where(l => l.experience <= experience).OrderBy(l => l.experience).Last();
        // The window shows only on a rise past lastSeenLevel, and recording the new level means it
        // is never announced twice.
        if (checkLevelUp && level.id > lastSeenLevel)
        {
            lastSeenLevel = level.id;
            GameManager.instance.GUI.showWindow("LevelUpWindow", level);
        }
        return level.id;
    }

    public void TryToBuy(IEnumerable<ItemWithCount> cost, string source, string sourceId, Action onBought, bool showBuyWindow = false, bool atFriendsFarm = false)
    {
        var costList = cost.ToList();
        // Shortfall per item: a cost of 5 with 2 in stock gives a missing entry of 3, and fully
        // stocked items are left out.
        var missing = costList
            .Where(item => GetWarehouseCount(item.item_id) < item.item_count)
            .Select(item => new UserItem { item_id = item.item_id, item_count = item.item_count - GetWarehouseCount(item.item_id) })
            .ToList();
        // Nothing is deducted until every item is affordable; when something is missing and
        // showBuyWindow is false, the call does nothing and onBought never runs.
        if (missing.Count == 0)
        {
            foreach (var item in costList)
            {
                addWarehouse(item.item_id, -item.item_count);
            }
            onBought();
        }
        else if (showBuyWindow)
        {
            // Item 3 is the crystal currency (see Helpers.CrystalsToCost), so lacking crystals
            // opens the bank instead of the buy window.
            if (missing.Any(item => item.item_id == 3))
            {
                GameManager.instance.GUI.ShowBankWithCrystals();
            }
            else
            {
                // The callback reruns the whole purchase with the same cost list, so the check
                // happens again after the player buys what was missing.
                GameManager.instance.GUI.showWindow("BuyWindow", missing, () => TryToBuy(costList, source, sourceId, onBought, showBuyWindow, atFriendsFarm));
            }
        }
    }

    public void TryToCollect(IEnumerable<ItemWithCount> reward, string source, int sourceId, Action onCollected, bool showStorage)
    {
        var rewardList = reward.ToList();
        int stored = Helpers.GetValuableItemCount(warehouse.Select(pair => new ItemWithCount { item_id = pair.Key, item_count = pair.Value }));
        // Only valuable items count toward capacity: with 90 stored, a reward of 15 and a capacity
        // of 100, 105 exceeds it and nothing is added.
        if (stored + Helpers.GetValuableItemCount(rewardList) <= GetBuildingByType(WAREHOUSE_TYPE).configuration.specific_1)
        {
            AddItems(rewardList, source, sourceId, false);
            onCollected();
        }
        else if (showStorage)
        {
            GameManager.instance.GUI.showWindow("StorageWindow");
        }
    }

    public UserSubscription GetActiveSubscription()
    {
        // Active while finishTime, in Helpers.GetCurrentTime seconds, is still ahead; the first
        // such entry in list order wins.
        return subscriptions.FirstOrDefault(subscription => subscription.finishTime > Helpers.GetCurrentTime());
    }

    public bool HasActiveSubscriptions()
    {
        return GetActiveSubscription() != null;
    }

    public UserTree GetUserTree(int userBuildingId)
    {
        // Null when no tree record belongs to that building.
        return treesHolder.trees.FirstOrDefault(tree => tree.user_building_id == userBuildingId);
    }
}

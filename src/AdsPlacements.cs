/// <summary>
/// Groups string keys for ad placements into three nested static classes of constants, so callers
/// share one identifier instead of repeating a literal; every value is a camelCase string, and no
/// two constants share a value.
/// </summary>
public static class AdsPlacements
{
    /// <summary>
    /// Keys ending in "Acceleration", one for each of craft, boat, restore order, building, bed,
    /// animals, tree, UFO and territory extension.
    /// </summary>
    public static class Accelerations
    {
        public const string CRAFT = "craftAcceleration";
        public const string BOAT = "boatAcceleration";
        public const string RESTORE_ORDER = "restoreOrderAcceleration";
        public const string BUILDING = "buildingAcceleration";
        public const string BED = "bedAcceleration";
        public const string ANIMALS = "animalsAcceleration";
        public const string TREE = "treeAcceleration";
        public const string UFO = "ufoAcceleration";
        public const string EXTENSION_OF_TERRITORY = "extensionOfTerritoryAcceleration";
    }

    /// <summary>
    /// Keys that fit no single category; DEFAULT_PLACEMENT holds "rewardedVideo", while the other
    /// values mirror their constant names.
    /// </summary>
    public static class General
    {
        public const string DEFAULT_PLACEMENT = "rewardedVideo";
        public const string BANK_PLUS_ONE_KRISTAL = "bankPlusOneKristal";
        public const string VIDEO_ON_BALLS = "videoOnBalls";
        public const string FOUR_FIRST_TERRITORIES = "fourFirstTerritories";
        public const string FIRST_CRAFTING_SLOTS = "firstCraftingSlots";
        public const string FIRST_WAREHOUSE_EXTENSION = "firstWarehouseExtension";
        public const string FLYING_CHEST = "flyingChest";
    }

    /// <summary>
    /// Keys named after actions such as construction, boat loading or mining, which the nesting
    /// class groups as cases of not enough materials.
    /// </summary>
    public static class NotEnoughMaterials
    {
        public const string ORDER_CENTER = "orderCenter";
        public const string COMPLETION_OF_CONSTRUCTION = "completionOfConstruction";
        public const string BOAT_LOADING = "boatLoading";
        public const string START_CRAFT = "startCraft";
        public const string FEEDING_ANIMALS = "feedingAnimals";
        public const string WAREHOUSE_EXTENSION = "warehouseExtension";
        public const string UNLOCK_TERRITORY = "unlockTerritory";
        public const string GARBAGE_COLLECTION = "garbageCollection";
        public const string MINING_IN_THE_MINE = "miningInTheMine";
        public const string TICKET_TO_THE_LOTTERY = "ticketToTheLottery";
        public const string DOWNLOAD_UFO = "downloadUfo";
    }
}

/*
 * Parses the configuration JSON once into static tables and answers lookups on them. Load reads
 * every list and dictionary, then builds AnimalConfiguration.buildingAnimal from the animals. It
 * must run before any getter, since every field is null until then. The getters either look up a
 * list's dict by id, returning null or throwing when the id is absent depending on the method, or
 * filter a list into a fresh List that is empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// The game data sent by the server, read from the Resources asset "configuration".
/// </summary>
public static class GameConfiguration
{
    public static GameConfigurationList<ItemConfiguration> items;
    public static GameConfigurationList<BuildingConfiguration> buildings;
    public static GameConfigurationList<LevelConfiguration> levels;
    public static GameConfigurationList<LevelRewardConfiguration> levelRewardConfiguration;
    public static GameConfigurationList<ItemPackConfiguration> itemPackConfiguration;
    public static GameConfigurationList<ItemPackCostConfiguration> itemPackCostConfiguration;
    public static GameConfigurationList<ItemPackResultConfiguration> itemPackResultConfiguration;
    public static GameConfigurationList<AnimalConfiguration> animals;
    public static GameConfigurationList<AnimalResultConfiguration> animalResults;
    public static GameConfigurationList<BuildingFinalizeCostConfiguration> buildingFinalizeCost;
    public static GameConfigurationList<BuildingFinalizeRewardConfiguration> buildingFinalizeReward;
    public static GameConfigurationList<TreeRewardConfiguration> treeRewards;
    public static GameConfigurationList<SubscriptionConfiguration> subscriptions;
    public static GameConfigurationList<HeroConfiguration> heroes;

    public static Dictionary<string, string> customVariables;
    /// <summary>
    /// Language code to the texts of the name and description keys.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> translations;

    public static List<UserBuilding> newPlayerBuildings;
    public static List<UserItem> newPlayerItems;

    public static void Load()
    {
        // The asset must exist and be valid JSON, and every key read below must be present, or
        // Load throws part-way through.
        JObject json = JObject.Parse(Resources.Load<TextAsset>("configuration").text);

        items = ReadList<ItemConfiguration>(json, "items");
        buildings = ReadList<BuildingConfiguration>(json, "buildings");
        levels = ReadList<LevelConfiguration>(json, "levels");
        levelRewardConfiguration = ReadList<LevelRewardConfiguration>(json, "levelRewardConfiguration");
        itemPackConfiguration = ReadList<ItemPackConfiguration>(json, "itemPackConfiguration");
        itemPackCostConfiguration = ReadList<ItemPackCostConfiguration>(json, "itemPackCostConfiguration");
        itemPackResultConfiguration = ReadList<ItemPackResultConfiguration>(json, "itemPackResultConfiguration");
        animals = ReadList<AnimalConfiguration>(json, "animals");
        animalResults = ReadList<AnimalResultConfiguration>(json, "animalResults");
        buildingFinalizeCost = ReadList<BuildingFinalizeCostConfiguration>(json, "buildingFinalizeCost");
        buildingFinalizeReward = ReadList<BuildingFinalizeRewardConfiguration>(json, "buildingFinalizeReward");
        treeRewards = ReadList<TreeRewardConfiguration>(json, "treeRewards");
        subscriptions = ReadList<SubscriptionConfiguration>(json, "subscriptions");
        heroes = ReadList<HeroConfiguration>(json, "heroes");

        // Custom variables are kept as strings; callers convert them, and Convert.ToInt32 turns
        // the null of a missing variable into 0.
        customVariables = json["customVariables"].ToObject<Dictionary<string, string>>();
        translations = json["translations"].ToObject<Dictionary<string, Dictionary<string, string>>>();

        // The starting buildings and items for a new player are read as user records, not as
        // configuration rows.
        newPlayerBuildings = json["newPlayerBuildings"].ToObject<List<UserBuilding>>();
        newPlayerItems = json["newPlayerItems"].ToObject<List<UserItem>>();

        // Maps a building sub type to its animal id; ToDictionary throws if two animals share a
        // building_sub_type.
        AnimalConfiguration.buildingAnimal = animals.list.ToDictionary(animal => animal.building_sub_type, animal => animal.id);
    }

    static GameConfigurationList<T> ReadList<T>(JObject json, string key)
    {
        // Each list is wrapped in a GameConfigurationList, whose list and dict the getters below
        // use.
        return new GameConfigurationList<T>(json[key].ToObject<List<T>>());
    }

    public static ItemConfiguration GetItem(int id)
    {
        ItemConfiguration item;
        // Unknown ids give null instead of throwing.
        return items.dict.TryGetValue(id, out item) ? item : null;
    }

    public static AnimalConfiguration GetAnimal(int id)
    {
        AnimalConfiguration animal;
        return animals.dict.TryGetValue(id, out animal) ? animal : null;
    }

    public static List<AnimalResultConfiguration> GetAnimalResult(int animalId)
    {
        // Returns a new list on every call, empty when the animal has no results.
        return animalResults.list.Where(result => result.animal_id == animalId).ToList();
    }

    public static SubscriptionConfiguration GetSubscriptionByType(int type)
    {
        // Returns the first match or null; later subscriptions of the same type are never
        // returned.
        return subscriptions.list.FirstOrDefault(subscription => subscription.type == type);
    }

    public static List<ItemPackResultConfiguration> GetItemPackResultConfigurations(int packId)
    {
        return itemPackResultConfiguration.list.Where(result => result.item_pack_id == packId).ToList();
    }

    public static ItemPackCostConfiguration GetItemPackCostConfiguration(int packId)
    {
        return itemPackCostConfiguration.list.FirstOrDefault(cost => cost.item_pack_id == packId);
    }

    public static List<BuildingFinalizeCostConfiguration> GetBuildingFinalizeCost(int buildingId)
    {
        return buildingFinalizeCost.list.Where(cost => cost.building_id == buildingId).ToList();
    }

    public static List<BuildingFinalizeRewardConfiguration> GetBuildingFinalizeReward(int buildingId)
    {
        return buildingFinalizeReward.list.Where(reward => reward.building_id == buildingId).ToList();
    }

    public static List<TreeRewardConfiguration> GetTreeReward(int buildingId, int level)
    {
        // Rows must match both the building id and the level, so each tree level has its own
        // rewards.
        return treeRewards.list.Where(reward => reward.building_id == buildingId && reward.level == level).ToList();
    }

    public static ItemPackConfiguration GetSuitcase()
    {
        // Throws KeyNotFoundException when no pack has the id; a missing suitcase_pack_id is read
        // as 0.
        return itemPackConfiguration.dict[Convert.ToInt32(GetCustomVariable("suitcase_pack_id"))];
    }

    public static int GetItemForAdCount(int level)
    {
        // Unlike GetItem, this throws for a level that is not in the table.
        return levels.dict[level].items_for_ad;
    }

    public static string GetCustomVariable(string name)
    {
        string value;
        return customVariables.TryGetValue(name, out value) ? value : null;
    }

    /// <summary>
    /// The text of a configuration key in the language now loaded, or the key itself when it has
    /// none.
    /// </summary>
    public static string GetTranslation(string key)
    {
        string language = LanguageManager.Instance.LoadedLanguage;
        Dictionary<string, string> texts;
        string text;

        // Any failed check leads to returning the key: no loaded language, no table for it, a null
        // key or a missing entry. The returned key is null when the key itself is null.
        if (language != null && translations.TryGetValue(language, out texts) && key != null && texts.TryGetValue(key, out text))
        {
            return text;
        }

        return key;
    }
}

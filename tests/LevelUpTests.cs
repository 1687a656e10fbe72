/*
 * Grants item 2 with AddItems, which brings up the level-up window, then reads that window's list.
 * Entries runs a frame and returns only active rows; Entry encodes a row as its sprite name plus "
 * new" and its text when shown, so a list can be compared as strings such as "icon new +1". Icon
 * takes IconName from an item or building configuration. The tests cover the unlocked entries and
 * rewards, hero quests, scrolling once there are more than five rows, and adding up rewards over
 * several levels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelUpTests : SceneTest
{
    Transform levelUp
    {
        get { return Window("LevelUpWindow"); }
    }

    List<Transform> Entries()
    {
        Frames(1);
        return levelUp.Find("ScrollView/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    }

    void AddStars(int count)
    {
        game.gameState.AddItems(new List<ItemWithCount> { new ItemWithCount { item_id = 2, item_count = count } }, "Test", 0, false);
    }

    static string Entry(Transform entry)
    {
        return entry.GetComponent<Image>().sprite.name + (entry.Find("LableNew").gameObject.activeSelf ? " new" : "")
            + (entry.Find("Text").gameObject.activeSelf ? " " + entry.Find("Text").GetComponent<Text>().text : "");
    }

    static string Icon(BaseIdClass configuration)
    {
        // Any configuration that isn't an ItemConfiguration is cast to BuildingConfiguration, so
        // other kinds would throw.
        return configuration is ItemConfiguration ? ((ItemConfiguration)configuration).IconName : ((BuildingConfiguration)configuration).IconName;
    }

    [Fact]
    public void LevelUpShowsWhatTheLevelUnlocksAndGivesItsRewards()
    {
        // 10 of item 2 reach level 2; its rewards raise item 1 from 100 to 150 and item 3 from 20
        // to 22.
        AddStars(10);

        Assert.True(levelUp.gameObject.activeSelf);
        Assert.Equal("2", Text(levelUp, "Level"));
        var beds = GameConfiguration.buildings.dict[1];
        var expected = new[]
        {
            Icon(beds) + " new +1", Icon(GameConfiguration.buildings.dict[3]) + " new", Icon(GameConfiguration.GetItem(11)) + " new",
            Icon(GameConfiguration.GetItem(1)) + " +50", Icon(GameConfiguration.GetItem(3)) + " +2",
        };
        Assert.Equal(expected, Entries().Select(Entry));
        Assert.Equal(150, Count(1));
        Assert.Equal(22, Count(3));
        Assert.Contains(beds.group_type, game.gameState.UnwatchedBuildingGroupTypes);
        Assert.Contains("Sound: fanfare", log);
        Assert.Contains(log, line => line == "Analytics: level up");
        // Five entries fit, so scrolling is off, the width is 650 and the left arrow is hidden.
        Assert.False(levelUp.Find("ScrollView").GetComponent<ScrollRect>().enabled);
        Assert.Equal(650, ((RectTransform)levelUp.Find("ScrollView")).sizeDelta.x);
        Assert.False(Active(levelUp, "ButtonLeft"));
    }

    [Fact]
    public void ALevelWithoutNewBedsListsNoBedsAndAHeroBuildingAddsAQuest()
    {
        AddStars(30);

        Assert.Equal("3", Text(levelUp, "Level"));
        var hero = GameConfiguration.buildings.dict[2];
        // No entry may start with the beds' icon, and the new hero building adds exactly one
        // quest.
        Assert.DoesNotContain(Entries().Select(Entry), entry => entry.StartsWith(Icon(GameConfiguration.buildings.dict[1])));
        Assert.Equal(hero.id, game.gameState.heroQuests.quests.Single().building_id);
        Assert.DoesNotContain(hero.group_type, game.gameState.UnwatchedBuildingGroupTypes);
    }

    [Fact]
    public void MoreThanFiveEntriesScrollAndASecondLevelUpShowsOnlyItsOwnEntries()
    {
        AddStars(10);
        levelUp.GetComponent<Window>().closeWindow(true);
        AddStars(50);

        Assert.Equal("4", Text(levelUp, "Level"));
        var entries = Entries().Select(Entry).ToList();
        Assert.Equal(7, entries.Count);
        Assert.Contains(GameConfiguration.animals.list[0].IconName + " new", entries);
        Assert.Contains(Icon(GameConfiguration.GetItem(11)) + " new", entries);
        // Content has 8 children against 7 active rows; Entries skips the inactive one. More than
        // five rows turn scrolling on, set the width to 600 and show the right arrow.
        Assert.Equal(8, levelUp.Find("ScrollView/Viewport/Content").childCount);
        Assert.True(levelUp.Find("ScrollView").GetComponent<ScrollRect>().enabled);
        Assert.Equal(600, ((RectTransform)levelUp.Find("ScrollView")).sizeDelta.x);
        Assert.True(Active(levelUp, "ButtonRight"));
    }

    [Fact]
    public void RewardsOfOneIconAddUp()
    {
        AddStars(100);

        Assert.Equal("5", Text(levelUp, "Level"));
        // Going from level 1 straight to 5 merges item 1's rewards into a single +150 entry.
        Assert.Contains(Icon(GameConfiguration.GetItem(1)) + " +150", Entries().Select(Entry));
    }
}

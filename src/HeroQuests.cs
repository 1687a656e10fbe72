/*
 * Serialized list of the player's hero quests; add appends without checking for duplicates.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HeroQuests
{
    public List<UserHeroQuest> quests = new List<UserHeroQuest>();

    public void add(UserHeroQuest quest)
    {
        quests.Add(quest);
    }
}

/*
 * Saved hero quest linking a hero to a building, with is_shown kept as an int.
 */
using System;

[Serializable]
public class UserHeroQuest
{
    public int hero_id;
    public int building_id;
    public int is_shown;
}

/*
 * Hero settings; HeroReputationToHeroId maps a reputation item id to its hero's id, or 0 when no
 * hero uses it.
 */
using System;
using System.Linq;

[Serializable]
public class HeroConfiguration : BaseIdClass
{
    public string name;
    public int reputation_item_id;

    public static int HeroReputationToHeroId(int itemId)
    {
        HeroConfiguration hero = GameConfiguration.heroes.list.FirstOrDefault(h => h.reputation_item_id == itemId);
        return hero == null ? 0 : hero.id;
    }
}

/// <summary>
/// Picks what the farm's orders ask for.
/// </summary>
public static class OrdersGenerator
{
    public static int GetRandomHeroItemId()
    {
        var heroes = GameConfiguration.heroes.list;
        return heroes[UnityEngine.Random.Range(0, heroes.Count)].reputation_item_id;
    }
}

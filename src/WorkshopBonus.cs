using System;
using System.Linq;

/// <summary>
/// The workshop's craft: the item being made and when it is done, kept in the game state.
/// </summary>
public static class WorkshopBonus
{
    public const int WORKSHOP_TYPE = 12;

    public static ItemConfiguration Reward
    {
        get
        {
            int itemId = GameManager.instance.gameState.nextWorkshopItem;
            return itemId == 0 ? null : GameConfiguration.GetItem(itemId);
        }
    }

    public static void GenerateNewItem()
    {
        int[] products = GameConfiguration.GetCustomVariable("workshop_items").Split(',').Select(id => Convert.ToInt32(id)).ToArray();
        GameState gameState = GameManager.instance.gameState;
        gameState.nextWorkshopItem = products[UnityEngine.Random.Range(0, products.Length)];
        gameState.nextWorkshopTime = Helpers.GetCurrentTime() + gameState.GetBuildingByType(WORKSHOP_TYPE).configuration.specific_2;
    }
}

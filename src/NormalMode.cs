using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD of the farm: the player's counters and the buttons to the windows.
/// </summary>
public class NormalMode : MonoBehaviour
{
    public Text coinsText;
    public Text crystalsText;
    public Text levelText;

    public void UpdateGUICountersToActual()
    {
        GameState gameState = GameManager.instance.gameState;
        coinsText.text = gameState.GetWarehouseCount(1).ToString();
        crystalsText.text = gameState.GetWarehouseCount(3).ToString();
        levelText.text = gameState.getUserLevel(-1, false).ToString();
    }
}

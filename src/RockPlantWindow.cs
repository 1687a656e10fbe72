/*
 * Window for the rock plant cooldown. It shows either a ready panel with a button to the mine, or
 * a countdown with a paid speed-up. It switches between them when the cooldown ends or is bought
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

public class RockPlantWindow : Window
{
	[SerializeField]
	private Text infoText;

	[SerializeField]
	private Text infoTextReady;

	[SerializeField]
	private Text timer;

	[SerializeField]
	private Text finalizeCost;

	[SerializeField]
	private Text timerReady;

	[SerializeField]
	private Button finalizeButton;

	[SerializeField]
	private Button toMineButton;

	/// <summary>
	/// Last displayed seconds, so the timer and cost texts are rebuilt only when the whole-second
	/// value changes.
	/// </summary>
	private int prevTimeRemain = 0;

	void Update()
	{
		int timeLeft = GameManager.instance.gameState.nextRockPlantCooldown - Helpers.GetCurrentTime();
		// A negative value means the cooldown is over; it is skipped and the last texts stay.
		if (timeLeft >= 0 && timeLeft != prevTimeRemain)
		{
			timer.text = Helpers.SecondsToHHMMSS(timeLeft);
			finalizeCost.text = Helpers.GetSpeedUpCost(timeLeft).ToString();
			prevTimeRemain = timeLeft;
		}
	}

	public override void Init(object payload, System.Action callback)
	{
		base.Init(payload, callback);
		UpdateWindow();
		if (!RockPlantBonus.CanUseDoubleBonus)
		{
			int timeLeft = GameManager.instance.gameState.nextRockPlantCooldown - Helpers.GetCurrentTime();
			// Schedules a refresh for the moment the cooldown expires. For example, with 90
			// seconds left, UpdateWindow runs again after 90 seconds and swaps to the ready panel.
			Invoke("UpdateWindow", timeLeft);
		}
	}
	
	private void UpdateWindow()
	{
		bool canUseDoubleBonus = RockPlantBonus.CanUseDoubleBonus;
		
		infoTextReady.gameObject.SetActive(canUseDoubleBonus);
		timerReady.gameObject.SetActive(canUseDoubleBonus);
		toMineButton.gameObject.SetActive(canUseDoubleBonus);
		
		infoText.gameObject.SetActive(!canUseDoubleBonus);
		timer.gameObject.SetActive(!canUseDoubleBonus);
		finalizeButton.gameObject.SetActive(!canUseDoubleBonus);
	}

	public void OnSpeedUp()
	{
		Debug.Log("Speed up");
		int timeLeft = GameManager.instance.gameState.nextRockPlantCooldown - Helpers.GetCurrentTime();
		GameManager.instance.gameState.TryToBuy(Helpers.CrystalsToCost(Helpers.GetSpeedUpCost(timeLeft)), "RockPlantWindow", "0", delegate
		{
			// Setting the cooldown to now makes CanUseDoubleBonus true, and also lets
			// RockPlantBuilding switch to Idle on its next Update.
			GameManager.instance.gameState.nextRockPlantCooldown = Helpers.GetCurrentTime();
			UpdateWindow();
		}, true);
	}

	public void OnMineClick()
	{
		Debug.Log("To mine window");
		closeWindow(false);
		Building mine = GameManager.instance.location.GetBuildingByType(11);
		if (mine && mine.userBuilding.Finalized)
		{
			GameManager.instance.GUI.showWindow("Mine", mine);
		}
	}
}

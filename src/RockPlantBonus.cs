/*
 * Exposes the bonuses of the finalized building of type 24: a production speed multiplier, and a
 * double-bonus cooldown stored in game state as an absolute time.
 */
using UnityEngine;

public class RockPlantBonus
{
	private static UserBuilding rockPlant = null;
	
	public RockPlantBonus()
	{
	}

	public static UserBuilding RockPlant
	{
		get
		{
			// Only a finalized building is cached; until then every access queries the game state
			// again.
			if (rockPlant != null)
			{
				return rockPlant;
			}

			UserBuilding userBuilding = GameManager.instance.gameState.GetBuildingByType(24);
			if (userBuilding != null && userBuilding.Finalized)
			{
				rockPlant = userBuilding;
				return rockPlant;
			}

			return null;
		}
	}

	public static bool HasRockPlant
	{
		get
		{
			return RockPlant != null;
		}
	}

	public static int Cooldown
	{
		get
		{
			return HasRockPlant ? RockPlant.configuration.specific_2 : 0;
		}
	}

	public static float SpeedUpMultiplier
	{
		get
		{
			// specific_1 is a percentage reduction: a value of 20 gives 1 - 0.2 = 0.8, so
			// SpeedUpProduction(100) returns 80.
			return HasRockPlant ? (1.0f - RockPlant.configuration.specific_1 / 100.0f) : 1.0f;
		}
	}

	public static int SpeedUpProduction(int oldSpeed)
	{
		return HasRockPlant ? Mathf.RoundToInt(oldSpeed * SpeedUpMultiplier) : oldSpeed;
	}

	public static bool CanUseDoubleBonus
	{
		get
		{
			if (!HasRockPlant)
			{
				return false;
			}

			//Initial value
			if (GameManager.instance.gameState.nextRockPlantCooldown == 0)
			{
				return true;
			}

			return Helpers.GetCurrentTime() >= GameManager.instance.gameState.nextRockPlantCooldown;
		}
	}

	public static void ResetCooldown()
	{
		// Stores an absolute timestamp, which RockPlantBuilding and RockPlantWindow compare
		// against the current time.
		GameManager.instance.gameState.nextRockPlantCooldown = Helpers.GetCurrentTime() + RockPlantBonus.Cooldown;
	}
}

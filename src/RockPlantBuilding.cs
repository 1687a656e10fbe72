/*
 * Building view that opens MineCombineWindow when clicked. It loops a Working or Idle animation
 * depending on whether the shared rock plant cooldown timestamp is still in the future.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class RockPlantBuilding : Building {
	
	[SerializeField]
	private SkeletonAnimation animation;
	
	/// <summary>
	/// Tracks which animation is playing, so SetAnimation is called only on a transition and not
	/// every frame.
	/// </summary>
	private bool isIdle = false;

	public override void OnClick(bool fromSwype = false, string swypeType = "", int swypeItemId = 0)
	{
		base.OnClick(fromSwype, swypeType, swypeItemId);
		GameManager.instance.GUI.showWindow( "MineCombineWindow");
	}

    // Use this for initialization
    void Start () 
	{
		if (GameManager.instance.gameState.nextRockPlantCooldown > Helpers.GetCurrentTime()) {
			SetWorking();
		} else {
			SetIdle();
		}
    }

    // Update is called once per frame
    void Update () 
	{
		UpdateBuildingState();
    }

	private void UpdateBuildingState()
	{
		// While the building is not finalized, the animation chosen in Start stays in place.
		if (!userBuilding.Finalized)
		{
			return;
		}

		if (isIdle && GameManager.instance.gameState.nextRockPlantCooldown > Helpers.GetCurrentTime()) {
			SetWorking();
		}
		
		if (!isIdle && GameManager.instance.gameState.nextRockPlantCooldown <= Helpers.GetCurrentTime()) {
			SetIdle();
		}
	}
	
	private void SetWorking()
	{
		isIdle = false;
		animation.state.SetAnimation(0, "Working", true);
	}
	
	private void SetIdle()
	{
		isIdle = true;
		animation.state.SetAnimation(0, "Idle", true);
	}
}

/*
 * Shows a timed offer window that loops a Spine animation and counts down the offer's remaining
 * time every frame. It closes itself once that time reaches zero and sends the player to the bank
 * tab that matches the offer's item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class Action25Window:Window
{
	
	private GameObject _animation;
	private Text _timer;
	private GameObject _crystals;
	private GameObject _coins;

	private int _actionId;

	public Action25Window()
	{
	}

	void Awake()
	{
		_animation = transform.Find("Animation").gameObject;
		_timer = transform.Find("TextTimer").GetComponent<Text>();
		_crystals = transform.Find("Crystals").gameObject;
		_coins = transform.Find("Coins").gameObject;
	}

	void Update()
	{
		int timer = GameManager.instance.GetRemainTime25Action() ;
		if (timer <= 0) {
			//Пора закрывать окно
			closeWindow( true);
		}	

		_timer.text = Helpers.SecondsToHHMMSS( timer);

		int itemId = GameManager.instance.GetRunning25ActionItemId();
		bool isCrystal = itemId == 3;
		// Item id 3 is treated as crystals and any other id as coins; SetActive is only called
		// when the shown state actually differs.
		if ( _crystals.activeSelf != isCrystal) _crystals.SetActive( isCrystal);
		if ( _coins.activeSelf != !isCrystal) _coins.SetActive( !isCrystal);
	}


	public override void Init(object payload, Action callback)
	{
		
		base.Init (payload, callback);
		
		//Запускаем анимацию
		_animation.GetComponent<SkeletonGraphic>().AnimationState.ClearTracks();
		_animation.GetComponent<SkeletonGraphic>().Skeleton.SetToSetupPose();
		
		_animation.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", true);

	}

	public void GoToBankWindow()
	{
		int itemId = GameManager.instance.GetRunning25ActionItemId();

		if ( itemId == 3) GameManager.instance.GUI.ShowBankWithCrystals();
		else  GameManager.instance.GUI.ShowBankWithGold();
	}

}

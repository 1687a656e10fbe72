/*
 * Fills the level-up window, given a LevelConfiguration payload, with one tile per reward. Rewards
 * are the extra bed capacity, buildings first available at this level, animals and their valuable
 * products, items unlocked at this level and the level's reward items. Init collects them in a
 * dictionary keyed by icon name, so entries that share an icon merge into one tile. It then clones
 * tiles from a hidden template, sizes the scroll view, grants the reward items and reports the
 * level-up. WindowOpened turns horizontal scrolling on and rebuilds the layout, and closeWindow
 * turns scrolling off before the base close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpWindow : Window
{
	private GameObject _levelLabel;
	private GameObject _scrollView;
	private GameObject _scrollBar;
	private GameObject _leftArrow;
	private GameObject _rightArrow;
	private GameObject _scrollViewContent;
	private GameObject _scrollPageExample;
	private GameObject _itemExample;

	private bool _scrollEnabled;

	public LevelUpWindow() { }

	private void Awake()
	{
		_levelLabel = transform.Find("Level").gameObject;
		_scrollView = transform.Find("ScrollView").gameObject;
		_scrollBar = transform.Find("ScrollView/ScrollbarHorizontal").gameObject;
		_leftArrow = transform.Find("ButtonLeft").gameObject;
		_rightArrow = transform.Find("ButtonRight").gameObject;
		_scrollViewContent = transform.Find("ScrollView/Viewport/Content").gameObject;
		// The template tile is hidden so that only its clones appear in the list.
		_itemExample = transform.Find("ScrollView/Viewport/Content/Item").gameObject;

		_itemExample.SetActive(false);
	}

	public override void Init(object payload, Action callback)
	{
		base.Init(payload, callback);
		SoundPlayer.instance.PlayFanfar();

		Helpers.RemoveAllInactiveChildren(_scrollViewContent);

		// payload must be a LevelConfiguration; the previous level is looked up by id - 1.
		var levelConfiguration = (LevelConfiguration)payload;

		_levelLabel.GetComponent<Text>().text = levelConfiguration.id.ToString();

		// The key is an icon name, and the value pairs a "new" flag with a count. The display loop
		// pairs the i-th entry with rewardsObjects[i], so an object must be appended there
		// whenever a key is first added.
		var rewards = new Dictionary<string, KeyValuePair<bool, int>>();
		var rewardsObjects = new List<object>();

		var newObjects = Helpers.GetAllItemsWithFieldValueFromList<ItemConfiguration>(GameConfiguration.items.list, "level", levelConfiguration.id);
		// Only first-level buildings whose user_level equals the new level count as new.
		var newBuildings = (from building in GameConfiguration.buildings.list where building.user_level == levelConfiguration.id && building.level == 1 select building).ToList();
		var levelRewards = Helpers.GetAllItemsWithFieldValueFromList<LevelRewardConfiguration>(GameConfiguration.levelRewardConfiguration.list, "level_id", levelConfiguration.id);

		var prevLevelConfiguration = GameConfiguration.levels.dict[levelConfiguration.id - 1];
		// A bed capacity gain is shown on the first building of type 1, with the difference as its
		// count. For example, max_beds of 4 before and 6 now shows "+2".
		if (levelConfiguration.max_beds > prevLevelConfiguration.max_beds)
		{
			var bedBuilding = (from building in GameConfiguration.buildings.list where building.type == 1 select building).ToList()[0];
			rewards[bedBuilding.IconName] = new KeyValuePair<bool, int>(true, levelConfiguration.max_beds - prevLevelConfiguration.max_beds);
			rewardsObjects.Add(bedBuilding);
			if (!GameManager.instance.gameState.UnwatchedBuildingGroupTypes.Contains(bedBuilding.group_type))
			{
				GameManager.instance.gameState.UnwatchedBuildingGroupTypes.Add(bedBuilding.group_type);
			}
		}

		foreach (var building in newBuildings)
		{
			// From level 3 onwards, each new building of type 3 also gets a hero quest with a
			// randomly picked hero.
			if (building.type == 3 && levelConfiguration.id >= 3)
			{
				GameManager.instance.gameState.heroQuests.add(new UserHeroQuest
				{
					hero_id = HeroConfiguration.HeroReputationToHeroId(OrdersGenerator.GetRandomHeroItemId()),
					building_id = building.id,
					is_shown = 0
				});
			}

			// Marks the group as unwatched unless it is already listed or is one of group types
			// 30, 460 and 40.
			if (!GameManager.instance.gameState.UnwatchedBuildingGroupTypes.Contains(building.group_type)
				&& building.group_type != 30
				&& building.group_type != 460
				&& building.group_type != 40)
			{
				GameManager.instance.gameState.UnwatchedBuildingGroupTypes.Add(building.group_type);
			}

			if (!rewards.ContainsKey(building.IconName))
			{
				rewards[building.IconName] = new KeyValuePair<bool, int>(true, 0);
				rewardsObjects.Add(building);

				if (building.type == 5 && AnimalConfiguration.buildingAnimal.ContainsKey(building.sub_type))
				{
					// The animal and its products are added only when this building's user_level
					// is above the lowest user_level among buildings with the same sub_type.
					if (building.user_level > (from buildingConfiguration in GameConfiguration.buildings.list where buildingConfiguration.sub_type == building.sub_type select buildingConfiguration.user_level).Min())
					{
						var animal = GameConfiguration.GetAnimal(AnimalConfiguration.buildingAnimal[building.sub_type]);
						if (!rewards.ContainsKey(animal.IconName))
						{
							rewards[animal.IconName] = new KeyValuePair<bool, int>(true, 0);
							rewardsObjects.Add(animal);
						}

						var animalResult = GameConfiguration.GetAnimalResult(AnimalConfiguration.buildingAnimal[building.sub_type]);
						foreach (var animalResultConfiguration in animalResult)
						{
							// Only products with item_id at or above MINIMUM_VALUABLE_ITEM are
							// shown, each one once.
							if (animalResultConfiguration.item_id >= ItemConfiguration.MINIMUM_VALUABLE_ITEM && !rewards.ContainsKey(GameConfiguration.GetItem(animalResultConfiguration.item_id).IconName))
							{
								rewards[GameConfiguration.GetItem(animalResultConfiguration.item_id).IconName] = new KeyValuePair<bool, int>(true, 0);
								rewardsObjects.Add(GameConfiguration.GetItem(animalResultConfiguration.item_id));
							}
						}
					}
				}
			}
		}


		foreach (var newObject in newObjects)
		{
			if (!rewards.ContainsKey(newObject.IconName))
			{
				rewards[newObject.IconName] = new KeyValuePair<bool, int>(true, 0);
				rewardsObjects.Add(newObject);
			}
			else
			{
				// An item that is already listed keeps its count and becomes flagged as new.
				rewards[newObject.IconName] = new KeyValuePair<bool, int>(true, rewards[newObject.IconName].Value);
			}
		}

		foreach (var levelReward in levelRewards)
		{
			var rewardItem = GameConfiguration.GetItem(levelReward.item_id);
			if (!rewards.ContainsKey(rewardItem.IconName))
			{
				// Reward items that nothing else unlocked are not flagged as new, and a repeat
				// adds to the count. For example, an entry at (true, 0) plus a reward of 5 becomes
				// (true, 5).
				rewards[rewardItem.IconName] = new KeyValuePair<bool, int>(false, levelReward.item_count);
				rewardsObjects.Add(rewardItem);
			}
			else
			{
				rewards[rewardItem.IconName] = new KeyValuePair<bool, int>(rewards[rewardItem.IconName].Key, rewards[rewardItem.IconName].Value + levelReward.item_count);
			}
		}

		var i = 0;
		foreach (var item in rewards)
		{
			var itemExample = Instantiate(_itemExample, _scrollViewContent.transform);
			itemExample.SetActive(true);
			itemExample.GetComponent<Image>().sprite = GameManager.instance.GetImage(item.Key);
			itemExample.GetComponent<ItemWithHint>().Init(rewardsObjects[i], itemExample.GetComponent<RectTransform>());

			if (item.Value.Key)
			{
				itemExample.transform.Find("LableNew").gameObject.SetActive(true);
			}
			else
			{
				itemExample.transform.Find("LableNew").gameObject.SetActive(false);
			}

			// The "+N" label appears only for a positive count, so plain unlocks show just the
			// icon and the new label.
			if (item.Value.Value > 0)
			{
				itemExample.transform.Find("Text").GetComponent<Text>().text = "+" + item.Value.Value;
			}
			else
			{
				itemExample.transform.Find("Text").gameObject.SetActive(false);
			}

			i++;
		}

		// i now equals the number of tiles. Above five tiles the view is fixed at 600 wide and
		// scrolls with arrows; otherwise it is 130 per tile (three tiles give 390) and scrolling
		// is off.
		if (i > 5)
		{
			_scrollEnabled = true;
			_scrollView.GetComponent<ScrollRect>().enabled = true;
			(_scrollView.transform as RectTransform).sizeDelta = new Vector2(600, (_scrollView.transform as RectTransform).sizeDelta.y);
			_scrollBar.SetActive(true);
			_leftArrow.SetActive(true);
			_rightArrow.SetActive(true);
		}
		else
		{
			_scrollEnabled = false;
			_scrollView.GetComponent<ScrollRect>().enabled = false;
			(_scrollView.transform as RectTransform).sizeDelta = new Vector2(130 * rewards.Count, (_scrollView.transform as RectTransform).sizeDelta.y);
			_scrollBar.SetActive(false);
			_leftArrow.SetActive(false);
			_rightArrow.SetActive(false);
		}

		_scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;

		// Reward items are granted here, when the window is filled, not when it closes.
		GameManager.instance.gameState.AddItems(levelRewards, "Unknown", 0, false);

		AnalyticsProcessor.TrackLevelUp();
	}

	private void Update()
	{
		// While the opening animation runs, the list is held at its left end.
		if (IsOpening)
		{
			_scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
		}
	}

	public override void closeWindow(bool immediately = false)
	{
		// The scrollbar, horizontal movement and inertia are detached or disabled and motion is
		// stopped before closing; WindowOpened restores them.
		_scrollView.GetComponent<ScrollRect>().horizontalScrollbar = null;
		_scrollView.GetComponent<ScrollRect>().horizontal = false;
		_scrollView.GetComponent<ScrollRect>().inertia = false;
		_scrollView.GetComponent<ScrollRect>().StopMovement();

		// Counters are brought up to date on close, after the rewards granted in Init.
		GameManager.instance.GUI.normalMode.UpdateGUICountersToActual();

		base.closeWindow(immediately);
	}

	public override void WindowOpened()
	{
		base.WindowOpened(); 
		_scrollView.GetComponent<ScrollRect>().horizontalScrollbar = _scrollBar.GetComponent<Scrollbar>();
		_scrollView.GetComponent<ScrollRect>().horizontal = true;
		_scrollView.GetComponent<ScrollRect>().inertia = true;
		_scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;

		ScrollToLeft();

		// Layouts are rebuilt from the content outward, so each parent is sized from children that
		// are already current.
		LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollView.transform.Find("Viewport/Content") as RectTransform);
		LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollView.transform.Find("Viewport") as RectTransform);
		LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollView.transform as RectTransform);
	}

	public void ScrollToRight()
	{
		// The nudge moves the position slightly, then a negative x velocity moves the content left
		// so its right end comes into view; ScrollToLeft mirrors this with +2000.
		_scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition += 0.001f;
		_scrollView.GetComponent<ScrollRect>().velocity = new Vector2(-2000, 0);
	}

	public void ScrollToLeft()
	{
		_scrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition -= 0.001f;
		_scrollView.GetComponent<ScrollRect>().velocity = new Vector2(2000, 0);
	}
}

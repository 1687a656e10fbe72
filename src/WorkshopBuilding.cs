/*
 * Drives a crafting building that works on a single timed product kept in the game state, and
 * shows a floating UI panel when that product is ready to collect. Awake finds the building's
 * skeleton and creates the panel. Update keeps the panel's visibility, position and icon in step
 * with nextWorkshopTime, and switches between the looping Working and Idle animations. Clicking
 * collects the finished product, or otherwise opens the workshop window.
 */
using System.Collections.Generic;

using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class WorkshopBuilding : Building
{
    /// <summary>
    /// Number of product slots expected in the CraftPanel prefab, named Product1 to Product6.
    /// </summary>
    private const int PRODUCT_COUNT = 6;

    private GameObject _indicator;
    private Image _productImage;
    private SkeletonAnimation _animation;
    private bool _isIdle = true;
    private void Awake()
    {
        // The skeleton may sit under ScaleObject or directly under the building.
        Transform skeletonTransform = transform.Find("ScaleObject/Building") ?? transform.Find("Building");
        _animation = skeletonTransform.gameObject.GetComponent<SkeletonAnimation>();

        if(_indicator == null)
        {
            _indicator = CreateIndicator();

            for(int i = 0; i < PRODUCT_COUNT; i++)
            {
                GameObject product = _indicator.transform.Find("Product"+(i+1)).gameObject;
                // Only the first slot is shown, and its Image is the one UpdateIndicatorContent
                // sets.
                product.SetActive(i == 0);
                if(i == 0)
                    _productImage = product.GetComponent<Image>();
            }
        }
    }

    public override void OnClick(bool fromSwype = false, string swypeType = "", int swypeItemId = 0)
    {
        base.OnClick(fromSwype, swypeType, swypeItemId);

        // A time strictly earlier than now counts as ready, and the reward is a single unit of
        // nextWorkshopItem.
        if(GameManager.instance.gameState.nextWorkshopTime < Helpers.GetCurrentTime()) // Ready to take reward
        {
            List<ItemWithCount> rewards = new List<ItemWithCount>
            {
                new ItemWithCount
                {
                    item_id = GameManager.instance.gameState.nextWorkshopItem,
                    item_count = 1,
                }

            };

            GameManager.instance.gameState.TryToCollect(rewards, "Unknown", 0, delegate
                                                        {
                SoundPlayer.instance.PlayStarSound();

                FlyingIcon.AnimateIcons(rewards, this.transform);
                // A new item is generated only after a successful collect.
                WorkshopBonus.GenerateNewItem();

            }, true);
        }
        else
        {
            GameManager.instance.GUI.showWindow("WorkshopWindow");
        }
    }

    private GameObject CreateIndicator()
    {
        GameObject indicator = Object.Instantiate(Resources.Load("CraftPanel") as GameObject);
        indicator.SetActive(true);
        // Parenting with worldPositionStays false keeps the prefab's local layout inside the timer
        // indicator layer.
        indicator.transform.SetParent(GameManager.instance.GUI.timerIndicators.transform, false);

        indicator.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Taps on the panel are ignored while visiting a friend's farm.
            if(!GameManager.instance.atFriendsFarm)
                this.ProcessTouch();

        });

        return indicator;
    }

    public override void updateBuilding(bool onCreate = false)
    {
        base.updateBuilding(onCreate);

        UpdateReadyCraftIndicator();
    }

    public override void Update()
    {
        base.Update();

        UpdateReadyCraftIndicator();
        UpdateBuildingState();
    }

    private void UpdateBuildingState()
    {
        if(!userBuilding.Finalized)
            return;

        // _isIdle makes each animation start only when the state changes, because calling
        // SetAnimation every frame would restart the loop.
        if(_isIdle && GameManager.instance.gameState.nextWorkshopTime > Helpers.GetCurrentTime())
        {
            _isIdle = false;
            _animation.state.SetAnimation(0, "Working", true);
        }

        if(!_isIdle && GameManager.instance.gameState.nextWorkshopTime <= Helpers.GetCurrentTime())
        {
            _isIdle = true;
            _animation.state.SetAnimation(0, "Idle", true);
        }
    }

    private void UpdateReadyCraftIndicator()
    {
        // The panel hides while the building is unfinalized or still crafting; while it is shown,
        // it is repositioned and refreshed every frame so it tracks the building on screen.
        if(!userBuilding.Finalized || GameManager.instance.gameState.nextWorkshopTime > Helpers.GetCurrentTime())
        {
            _indicator.SetActive(false);
            return;
        }

        _indicator.SetActive(true);
        UpdateIndicatorPosition();
        UpdateIndicatorContent();
    }

    private void UpdateIndicatorContent()
    {
        ItemConfiguration rewardItem = WorkshopBonus.Reward;
        if(rewardItem == null)
            return;

        // If there is no reward configuration, the previous sprite stays.
        _productImage.sprite = GameManager.instance.GetImage(rewardItem.IconName);
    }

    private void UpdateIndicatorPosition()
    {
        if(!_indicator.activeSelf)
            return;

        Vector2 coordinates;

        // The anchor is the tutorial arrow point if present, else the top corner point, else the
        // building itself; each world position goes to screen space through Camera.main and then
        // into the GUI root's local space.
        if(tutorialArrowPosition != null)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameManager.instance.GUI.transform as RectTransform,
                                                                    Camera.main.WorldToScreenPoint(tutorialArrowPosition.transform.parent.TransformPoint(tutorialArrowPosition.transform.localPosition)),
                                                                    Camera.main,
                                                                    out coordinates);
        }
        else if(topCornerPosition != null)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameManager.instance.GUI.transform as RectTransform,
                                                                    Camera.main.WorldToScreenPoint(topCornerPosition.transform.parent.TransformPoint(topCornerPosition.transform.localPosition)),
                                                                    Camera.main,
                                                                    out coordinates);
        }
        else
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameManager.instance.GUI.transform as RectTransform,
                                                                    Camera.main.WorldToScreenPoint(transform.parent.TransformPoint(transform.localPosition)),
                                                                    Camera.main,
                                                                    out coordinates);
        }

        _indicator.transform.localPosition = coordinates;
    }
}

/*
 * Shows a storage building whose look changes with its level, opens the storage window on click,
 * and plays an occasional idle animation. Awake finds the five level variants, and UpdateState
 * activates one of them and records its skeleton animation. A coroutine started in Start keeps
 * playing random one-shot clips on whichever skeleton was last recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

using Spine.Unity;

public class WarehouseBuilding : Building
{
    GameObject _building = null;
    GameObject _building2 = null;
    GameObject _building3 = null;
    GameObject _building4 = null;
    GameObject _building5 = null;

    private SkeletonAnimation _currentAnimationObject;

    public override void Awake()
    {
        base.Awake();

        _building = this.transform.Find("ScaleObject/Building").gameObject;
        _building2 = this.transform.Find("ScaleObject/Building2").gameObject;
        _building3 = this.transform.Find("ScaleObject/Building3").gameObject;
        _building4 = this.transform.Find("ScaleObject/Building4").gameObject;
        _building5 = this.transform.Find("ScaleObject/Building5").gameObject;

        indicatorType = Indicator.EXCLAMATION_INDICATOR;
    }

    public override void Start()
    {
        base.Start();

        StartCoroutine(Animate());
    }

    public override void OnClick(bool fromSwype = false, string swypeType = "", int swypeItemId = 0)
    {
        base.OnClick(fromSwype, swypeType, swypeItemId);

        // Добавляем совет
        GameManager.instance.AdviceManager.TakeAdvice(Adviser.AdviceType.UpdateWarehouse, userBuilding.id);

        GameManager.instance.GUI.showWindow("StorageWindow");
    }

    public override void UpdateState()
    {
        base.UpdateState();

        // Levels below 2 map to the first variant, 2–3 to the second, 4–5 to the third, 6–9 to the
        // fourth, and 10 and above to the fifth; level 5 fails the tests for 2 and 4 but is below
        // 6, so the third variant is shown.
        int level = userBuilding.configuration.level;
        if(level < 2)
        {
            // The first variant does not set _currentAnimationObject, so Animate keeps using
            // whatever skeleton was recorded before, or does nothing if none was.
            _building.SetActive(true);
            _building2.SetActive(false);
            _building3.SetActive(false);
            _building4.SetActive(false);
            _building5.SetActive(false);
        }
        else if(level < 4)
        {
            _building.SetActive(false);
            _building2.SetActive(true);
            _currentAnimationObject = _building2.GetComponent<SkeletonAnimation>();
            _building3.SetActive(false);
            _building4.SetActive(false);
            _building5.SetActive(false);
        }
        else if(level < 6)
        {
            _building.SetActive(false);
            _building2.SetActive(false);
            _building3.SetActive(true);
            _currentAnimationObject = _building3.GetComponent<SkeletonAnimation>();
            _building4.SetActive(false);
            _building5.SetActive(false);
        }
        else if(level < 10)
        {
            _building.SetActive(false);
            _building2.SetActive(false);
            _building3.SetActive(false);
            _building4.SetActive(true);
            _currentAnimationObject = _building4.GetComponent<SkeletonAnimation>();
            _building5.SetActive(false);
        }
        else
        {
            _building.SetActive(false);
            _building2.SetActive(false);
            _building3.SetActive(false);
            _building4.SetActive(false);
            _building5.SetActive(true);
            _currentAnimationObject = _building5.GetComponent<SkeletonAnimation>();
        }
    }

    IEnumerator Animate()
    {
        while(true)
        {
            if(_currentAnimationObject != null)
            {
                // The integer Random.Range excludes its upper bound, so the clip is "animation1"
                // or "animation2", played once on track 0.
                _currentAnimationObject.state.SetAnimation(0, "animation" + UnityEngine.Random.Range(1, 3), false);
            }
            // The float Random.Range gives a wait between 3 and 5 seconds; the loop runs until the
            // coroutine is stopped.
            yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 5f));
        }
    }

}

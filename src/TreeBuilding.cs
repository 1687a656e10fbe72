/*
 * Drives a tree that grows on a timer, yields a harvest when ripe, regrows until it reaches its
 * harvest limit, and then dies and must be cleared with a tool. Its timing lives in a UserTree
 * record held in the game state, which OnCreateBuilding fetches or creates and RemoveBuilding
 * deletes. The isDead, isReady and inProgress properties derive the phase from that record and the
 * clock. OnClick acts on that phase, and Update swaps the five visual stage objects to match it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeBuilding : Building
{
    public GameObject stateOne;
    public GameObject stateTwo;
    public GameObject stateThree;
    public GameObject stateReady;
    public GameObject stateDead;

    public UserTree userTree;

    /// <summary>
    /// Remembers the stage object last shown, so Update can skip re-applying the dead visuals when
    /// they are already on.
    /// </summary>
    private GameObject prevActiveObject;

    public override void OnClick(bool fromSwype = false, string swypeType = "", int swypeItemId = 0)
    {
        base.OnClick(fromSwype, swypeType, swypeItemId);

        if(isReady)
        {
            PickTree();
        }
        else if(isDead)
        {
            // The tool shown in the panel is taken from the first finalize cost entry only, while
            // TryToBuy charges the whole cost list.
            List<BuildingFinalizeCostConfiguration> configuration = GameConfiguration.GetBuildingFinalizeCost(userBuilding.building_id);
            int finalizeToolId = configuration[0].item_id;
            GameManager.instance.GUI.ShowBottomPanelForCropsAndAnimals(this, finalizeToolId.ToString(), delegate
                                                                       {
                GameManager.instance.gameState.TryToBuy(configuration, "Tree", userBuilding.building_id.ToString(), delegate
                                                        {
                    SoundPlayer.instance.PlayTrashSound(finalizeToolId);

                    List<BuildingFinalizeRewardConfiguration> reward = GameConfiguration.GetBuildingFinalizeReward(userBuilding.building_id);
                    GameManager.instance.gameState.AddItems(reward, "Tree", userBuilding.building_id, false);
                    FlyingIcon.AnimateIcons(reward, this.transform);

                    // The reward is granted before the building and its tree record are removed.
                    RemoveBuilding();
                    GameManager.instance.GUI.HideAllPanels();
                }, true);
            });
        }
        else if(inProgress)
        {
            GameManager.instance.GUI.ShowSpeedUpPanel(this);
        }
    }

    void PickTree()
    {
        // The reward table is keyed by harvest number starting at 1, so the first pick asks for
        // growCount 0 + 1 = 1.
        List<TreeRewardConfiguration> reward = GameConfiguration.GetTreeReward(userBuilding.building_id, userTree.growCount+1);

        GameManager.instance.gameState.TryToCollect(reward, "Tree", userBuilding.building_id,delegate
                                                    {
            FlyingIcon.AnimateIcons(reward, this.transform);

            int buildingCrystals = Helpers.GetValuableItemCount(reward);

            GameManager.instance.gameState.achievementCounter.IncrementAchievement(19, buildingCrystals);
            userTree.growCount++;

            // The timer restarts only while harvests remain; with maxGrowCount 3, the third pick
            // sets growCount to 3 and leaves finishTime in the past, so the tree turns dead unless
            // it is watered.
            if(userTree.growCount < maxGrowCount)
            {
                userTree.startTime = Helpers.GetCurrentTime();
                userTree.finishTime = Helpers.GetCurrentTime() + (long)growTime;
            }
        }, true);
    }

    public override void Update()
    {
        base.Update();

        // Dead is tested first and hides every other stage.
        if(prevActiveObject != stateDead && isDead)
        {
            prevActiveObject = stateDead;
            stateOne.SetActive(false);
            stateTwo.SetActive(false);
            stateThree.SetActive(false);
            stateReady.SetActive(false);
            stateDead.SetActive(true);
        }
        else
        {
            if((prevActiveObject != stateOne || prevActiveObject != stateTwo || prevActiveObject != stateThree) && inProgress)
            {
                // SetNormalState picks the growing stage from the elapsed time of the current
                // cycle.
                SetNormalState();
            }
            else if(prevActiveObject != stateReady && isReady)
            {
                stateOne.SetActive(false);
                stateTwo.SetActive(false);
                stateThree.SetActive(false);
                stateReady.SetActive(true);
                stateDead.SetActive(false);
            }
        }
    }

    void SetNormalState()
    {
        stateOne.SetActive(false);
        stateTwo.SetActive(false);
        stateThree.SetActive(false);
        stateReady.SetActive(false);
        stateDead.SetActive(false);

        // Uses the stored start and finish of the current cycle rather than growTime, so a
        // subscription change in mid-cycle does not shift the stages.
        float growTimeInSeconds = userTree.finishTime - userTree.startTime;
        float growSecondsOnCurrentIteration = Helpers.GetCurrentTime() - userTree.startTime;

        // The first growth shows three stages split in thirds; with 90 seconds in total and 40
        // elapsed, 40 is at least 30 and below 60, so stateTwo is shown.
        if(userTree.growCount == 0)
        {
            if(growSecondsOnCurrentIteration < growTimeInSeconds/3)
            {
                prevActiveObject = stateOne;
                stateOne.SetActive(true);
            }
            else  if(growSecondsOnCurrentIteration >= growTimeInSeconds/3 && growSecondsOnCurrentIteration < growTimeInSeconds*2/3)
            {
                prevActiveObject = stateTwo;
                stateTwo.SetActive(true);
            }
            else if(growSecondsOnCurrentIteration >= growTimeInSeconds*2/3 && growSecondsOnCurrentIteration <= growTimeInSeconds)
            {
                prevActiveObject = stateThree;
                stateThree.SetActive(true);
            }
        }
        else
        {
            // Regrowth after a harvest starts from stateTwo and splits in halves; with 90 seconds
            // and 40 elapsed, 40 is below 45, so stateTwo is shown.
            if(growSecondsOnCurrentIteration < growTimeInSeconds/2)
            {
                prevActiveObject = stateTwo;
                stateTwo.SetActive(true);
            }
            else
            {
                prevActiveObject = stateThree;
                stateThree.SetActive(true);
            }
        }

    }

    public int growTime
    {
        get
        {
            // The base time comes from specific_2 and is shortened by SubscriptionConfiguration
            // while a subscription is active.
            int time = userBuilding.configuration.specific_2;
            if (GameManager.instance.gameState.HasActiveSubscriptions()) {
                time = SubscriptionConfiguration.SpeedUpProduction(time);
            }
            return time;
        }
    }

    public int maxGrowCount
    {
        get
        {
            return userBuilding.configuration.specific_1;
        }
    }

    public bool isDead
    {
        get
        {
            // A finishTime of 0 makes all three phase properties false, and a watered tree that is
            // past its limit counts as ready rather than dead.
            return userTree != null && userTree.finishTime > 0 &&
                userTree.finishTime <= Helpers.GetCurrentTime() &&
                    userTree.growCount >= maxGrowCount &&
                    !userTree.isWatered;
        }
    }

    public bool isReady
    {
        get
        {
            return userTree != null && !isDead &&
                userTree.finishTime > 0 && userTree.finishTime <= Helpers.GetCurrentTime();
        }
    }

    public bool inProgress
    {
        get
        {
            return userTree != null && !isDead &&
                userTree.finishTime > 0 && userTree.finishTime > Helpers.GetCurrentTime();
        }
    }

    public override void OnCreateBuilding()
    {
        base.OnCreateBuilding();

        // An existing record for this building id is reused; only a building without one gets a
        // new UserTree, which is also registered with treesHolder.
        UserTree curUserTree = GameManager.instance.gameState.GetUserTree(userBuilding.id);
        if(curUserTree == null)
        {
            userTree = new UserTree(this);
            GameManager.instance.gameState.treesHolder.add(userTree);
        }
        else
        {
            userTree = curUserTree;
        }
    }

    public override void updateBuilding(bool onCreate = false)
    {
        // The base always receives false; the tree record is fetched again only when this is
        // called with onCreate true.
        base.updateBuilding(false);
        if(!onCreate)
            return;

        userTree = GameManager.instance.gameState.GetUserTree(userBuilding.id);
    }

    public override void RemoveBuilding()
    {
        // The tree record is removed from the holder before the base removal runs.
        GameManager.instance.gameState.treesHolder.delete(userTree);

        base.RemoveBuilding();
    }
}

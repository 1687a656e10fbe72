/*
 * Saved growth state of one tree building, linked by user_building_id.
 */
using System;

[Serializable]
public class UserTree
{
    public int user_building_id;
    public int growCount;
    public long startTime;
    public long finishTime;
    public bool isWatered;

    public UserTree()
    {
    }

    public UserTree(TreeBuilding tree)
    {
        user_building_id = tree.userBuilding.id;
        growCount = 0;
        startTime = Helpers.GetCurrentTime();
        // The grow window starts now on the Helpers clock and ends tree.growTime seconds later.
        finishTime = startTime + tree.growTime;
    }
}

/*
 * An item and count tied to a tree's building_id and level.
 */
using System;

[Serializable]
public class TreeRewardConfiguration : ItemWithCount
{
    public int building_id;
    public int level;
}

/*
 * An item and count tied to the level whose id is level_id.
 */
using System;

[Serializable]
public class LevelRewardConfiguration : ItemWithCount
{
    public int level_id;
}

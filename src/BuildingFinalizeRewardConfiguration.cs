/*
 * One item reward row for finishing the building with building_id.
 */
using System;

[Serializable]
public class BuildingFinalizeRewardConfiguration : ItemWithCount
{
    public int building_id;
}

/*
 * One item cost row for finishing the building with building_id.
 */
using System;

[Serializable]
public class BuildingFinalizeCostConfiguration : ItemWithCount
{
    public int building_id;
}

/*
 * One building row of the configuration: display texts, icon and prefab names, type codes, levels
 * and two specific values.
 */
using System;

[Serializable]
public class BuildingConfiguration : BaseIdClass
{
    public string name;
    public string description;
    public string IconName;
    public string prefab;
    public int type;
    public int sub_type;
    public int group_type;
    public int level;
    public int user_level;
    public int specific_1;
    public int specific_2;
}

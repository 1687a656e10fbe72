using System;
using System.Collections.Generic;

[Serializable]
public class AnimalConfiguration : BaseIdClass
{
    /// <summary>
    /// Building sub type to the id of the animal living there; filled by GameConfiguration.Load.
    /// </summary>
    public static Dictionary<int, int> buildingAnimal = new Dictionary<int, int>();

    public string name;
    public string IconName;
    public int building_sub_type;
}

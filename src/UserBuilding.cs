/*
 * Saved building; configuration is looked up by building_id on each read, throws for unknown ids,
 * and is never serialized.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class UserBuilding
{
    public int id;
    public int building_id;
    public bool Finalized;

    [JsonIgnore]
    public BuildingConfiguration configuration
    {
        get
        {
            return GameConfiguration.buildings.dict[building_id];
        }
    }
}

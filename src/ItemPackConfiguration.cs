/*
 * Item pack settings; IsBought is runtime state that Json.NET skips.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class ItemPackConfiguration : BaseIdClass
{
    public string name;
    public string desc;
    public int action_type;

    [JsonIgnore]
    public bool IsBought;
}

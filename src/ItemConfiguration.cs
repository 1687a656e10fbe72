using System;

[Serializable]
public class ItemConfiguration : BaseIdClass
{
    /// <summary>
    /// Ids below this are currencies and reputation, which take no room in the warehouse.
    /// </summary>
    public const int MINIMUM_VALUABLE_ITEM = 10;

    public string name;
    public string description;
    public string IconName;
    public int level;
    public int crystal_price;
}

/*
 * Cost row of an item pack, joined to it by item_pack_id.
 */
using System;

[Serializable]
public class ItemPackCostConfiguration : BaseIdClass
{
    public int item_pack_id;
    public int item_count;
}

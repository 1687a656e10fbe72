/*
 * Item id and count pair, the base for costs, rewards and warehouse entries.
 */
using System;

[Serializable]
public class ItemWithCount
{
    public int item_id;
    public int item_count;
}

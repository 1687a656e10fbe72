/*
 * Item and count for pack item_pack_id, bounded by min_user_level and max_user_level.
 */
using System;

[Serializable]
public class ItemPackResultConfiguration : ItemWithCount
{
    public int item_pack_id;
    public int min_user_level;
    public int max_user_level;
    public float coef_money;
}

/*
 * Item and count held by the player; TryToBuy builds these for the amounts it reports as missing.
 */
using System;

[Serializable]
public class UserItem : ItemWithCount
{
}

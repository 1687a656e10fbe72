/*
 * Level row; getUserLevel picks the highest experience threshold the player has reached.
 */
using System;

[Serializable]
public class LevelConfiguration : BaseIdClass
{
    public int experience;
    public int max_beds;
    public int items_for_ad;
}

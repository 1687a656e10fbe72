/*
 * One result row of an animal, linked to it by animal_id.
 */
using System;

[Serializable]
public class AnimalResultConfiguration : ItemWithCount
{
    public int animal_id;
}

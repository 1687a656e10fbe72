using System;
using System.Collections.Generic;

/// <summary>
/// One table of the configuration: its rows in file order, and by id when the rows have one.
/// </summary>
[Serializable]
public class GameConfigurationList<T>
{
    public List<T> list;
    public Dictionary<int, T> dict = new Dictionary<int, T>();

    public GameConfigurationList(List<T> list)
    {
        this.list = list;

        foreach (T item in list)
        {
            if (item is BaseIdClass baseIdItem)
            {
                dict[baseIdItem.id] = item;
            }
        }
    }
}

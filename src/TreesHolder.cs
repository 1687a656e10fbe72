/*
 * Serialized list of tree records, searched by GameState.GetUserTree; delete removes the first
 * equal entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TreesHolder
{
    public List<UserTree> trees = new List<UserTree>();

    public void add(UserTree tree)
    {
        trees.Add(tree);
    }

    public void delete(UserTree tree)
    {
        trees.Remove(tree);
    }
}

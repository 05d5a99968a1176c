/*
 * Tree node holding a name, a length, child names, and a parent link that DSTree.CreateRelation
 * fills in.
 */
using UnityEngine;
using System.Collections.Generic;

public class DSTreeNode
{
    public string name;
    public DSTreeNode parent;
    public int length;
    public List<string> childrenName;

    public int GetDepth()
    {
        return parent != null ? 1 : 0;
    }

    public int GetBanchLength()
    {
        return length;
    }
}

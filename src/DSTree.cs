/*
 * Keeps a flat list of named nodes and answers depth and summed-length queries by walking parent
 * links. Nodes are added first, and then CreateRelation must run to set each parent from the
 * child-name lists, since both queries only follow parent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DSTree
{
    List<DSTreeNode> tree;

    public DSTree()
    {
        tree = new List<DSTreeNode>();
    }

    public void AddNode(DSTreeNode node)
    {
        // Contains compares references here, so two different nodes with the same name are both
        // kept, and lookups by name find the first one.
        if (!tree.Contains(node))
        {
            tree.Add(node);
        }
    }

    public void CreateRelation()
    {
        foreach (var node in tree)
        {
            if (node.childrenName != null)
            {
                foreach (var child in node.childrenName)
                {
                    // Unknown child names are skipped; a child named by several nodes keeps the
                    // last parent set.
                    DSTreeNode childNode = tree.Find(s => s.name == child);
                    if (childNode != null)
                    {
                        childNode.parent = node;
                    }
                }
            }
        }
    }

    public int GetBanchLength(string nodeName)
    {
        if (tree.Count == 0)
            return 0;

        // Sums the lengths of every ancestor, not counting the named node itself; an unknown name
        // gives 0.
        DSTreeNode findNode = tree.Find(s => s.name == nodeName)?.parent;
        int length = 0;

        do
        {
            if (findNode != null)
            {
                length += findNode.GetBanchLength();
                findNode = findNode.parent;
            }
        } while (findNode != null);

        return length;
    }

    public int GetDepth(string findName)
    {
        if (tree.Count == 0)
            return 0;

        DSTreeNode findNode = tree.Find(s => s.name == findName);
        // Each node on the walk that has a parent adds 1, so C under B under A gives 3, a root
        // gives 1, and an unknown name also gives 1.
        int depth = 1;
        
        while(findNode != null)
        {
            if (findNode.parent != null)
            {
                depth += findNode.GetDepth();
            }

            findNode = findNode.parent;
        }
        return depth;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers over GameObject and Transform trees, and readers of the text files under Resources.
/// Searches go depth-first through the descendants, inactive ones included unless
/// includeInactive is false, and give null when nothing matches.
/// </summary>
public static class GenericHelper
{
    public static GameObject FindChildByName(this GameObject root, string name, bool includeInactive = true)
    {
        Transform found = FindChildByName(root.transform, name, includeInactive);
        return found == null ? null : found.gameObject;
    }

    public static Transform FindChildByName(this Transform root, string name, bool includeInactive = true)
    {
        return FindChild(root, includeInactive, t => t.name == name);
    }

    public static GameObject FindChildByPartName(this GameObject root, string part, bool includeInactive = true)
    {
        Transform found = FindChildByPartName(root.transform, part, includeInactive);
        return found == null ? null : found.gameObject;
    }

    public static Transform FindChildByPartName(this Transform root, string part, bool includeInactive = true)
    {
        return FindChild(root, includeInactive, t => t.name.Contains(part));
    }

    /// <summary>
    /// The first descendant whose name holds part but not exceptPart.
    /// </summary>
    public static GameObject FindChildByPartName(GameObject root, string part, string exceptPart)
    {
        Transform found = FindChild(root.transform, true, t => t.name.Contains(part) && !t.name.Contains(exceptPart));
        return found == null ? null : found.gameObject;
    }

    public static T FindChildWidgetByName<T>(this GameObject root, string name, bool includeInactive = true) where T : Component
    {
        GameObject found = FindChildByName(root, name, includeInactive);
        return found == null ? null : found.GetComponent<T>();
    }

    public static GameObject[] FindChildrenByPartName(this GameObject root, string part, bool includeInactive = true)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (Transform t in FindChildrenByPartName(root.transform, part, includeInactive))
        {
            found.Add(t.gameObject);
        }
        return found.ToArray();
    }

    public static Transform[] FindChildrenByPartName(Transform root, string part, bool includeInactive)
    {
        List<Transform> found = new List<Transform>();
        CollectChildren(root, includeInactive, t => t.name.Contains(part), found);
        return found.ToArray();
    }

    /// <summary>
    /// The children of t's parent (t among them) whose names hold part.
    /// </summary>
    public static Transform[] FindChildrenInSameParentByPartName(Transform t, string part, bool includeInactive)
    {
        List<Transform> found = new List<Transform>();
        foreach (Transform sibling in t.parent)
        {
            if ((includeInactive || sibling.gameObject.activeSelf) && sibling.name.Contains(part))
            {
                found.Add(sibling);
            }
        }
        return found.ToArray();
    }

    /// <summary>
    /// The nearest ancestor with that name.
    /// </summary>
    public static GameObject GetParentByName(GameObject child, string name)
    {
        for (Transform t = child.transform.parent; t != null; t = t.parent)
        {
            if (t.name == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// The component on the object or, failing that, on one of its descendants.
    /// </summary>
    public static T GetComponent<T>(GameObject go) where T : Component
    {
        return go.GetComponentInChildren<T>(true);
    }

    /// <summary>
    /// Puts the object and all its descendants on the named layer.
    /// </summary>
    public static void SetLayer(GameObject go, string layerName)
    {
        go.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layerName);
        }
    }

    /// <summary>
    /// Narrows the anchor on screens narrower than the 3:2 (960 x 640) the UI is laid out for, such
    /// as the iPad's 4:3; uniform narrows its height as well.
    /// </summary>
    public static void IpadScale(this GameObject anchor, bool uniform = true)
    {
        float scale = (float)Screen.width / Screen.height / (960f / 640f);
        if (scale < 1f)
        {
            anchor.transform.localScale = new Vector3(scale, uniform ? scale : 1f, 1f);
        }
    }

    /// <summary>
    /// Reads Resources/path as comma-separated records, one a line; blank lines are skipped and
    /// the cells are trimmed.
    /// </summary>
    public static List<List<string>> ReadCSV(string path)
    {
        List<List<string>> rows = new List<List<string>>();
        foreach (List<string> row in ReadText(path))
        {
            if (row.Count > 0)
            {
                rows.Add(row);
            }
        }
        return rows;
    }

    /// <summary>
    /// Reads Resources/path as one row a line, every line kept (a blank line gives an empty row),
    /// the words of a row separated by commas and trimmed.
    /// </summary>
    public static List<List<string>> ReadText(string path)
    {
        List<List<string>> rows = new List<List<string>>();
        TextAsset text = Resources.Load<TextAsset>(path);
        foreach (string line in text.text.Replace("\r", "").Split('\n'))
        {
            List<string> row = new List<string>();
            foreach (string word in line.Split(','))
            {
                if (word.Trim().Length > 0)
                {
                    row.Add(word.Trim());
                }
            }
            rows.Add(row);
        }
        return rows;
    }

    static Transform FindChild(Transform root, bool includeInactive, Func<Transform, bool> match)
    {
        foreach (Transform child in root)
        {
            if (!includeInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            if (match(child))
            {
                return child;
            }
            Transform found = FindChild(child, includeInactive, match);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static void CollectChildren(Transform root, bool includeInactive, Func<Transform, bool> match, List<Transform> found)
    {
        foreach (Transform child in root)
        {
            if (!includeInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            if (match(child))
            {
                found.Add(child);
            }
            CollectChildren(child, includeInactive, match, found);
        }
    }
}

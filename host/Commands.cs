// The commands a player gives, as the host reads them: find an object on screen, click it, type into
// it, swipe, and print the screen. The tests drive the game through them too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands
{
    /// <summary>The first active object with that name (or path A/B), depth first over the scene, as show
    /// prints them; NAME#N is the N-th of them (from 1).</summary>
    public static GameObject FindActive(string path)
    {
        int n = 1;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int nth))
        {
            n = nth;
            path = path.Substring(0, hash);
        }
        string[] parts = path.Split('/');
        foreach (GameObject root in Roots())
        {
            GameObject found = FindIn(root.transform, parts, ref n);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject FindIn(Transform t, string[] parts, ref int n)
    {
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == parts[parts.Length - 1] && Matches(t, parts) && --n == 0) return t.gameObject;
        foreach (Transform c in t)
        {
            GameObject found = FindIn(c, parts, ref n);
            if (found != null) return found;
        }
        return null;
    }

    static bool Matches(Transform t, string[] parts)
    {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return true;
    }

    static List<GameObject> Roots()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go.transform.parent == null) roots.Add(go);
        return roots;
    }

    /// <summary>As NGUI's camera does: the object must have an enabled collider to be hit, and an active
    /// child's collider over it takes the touch instead. Runs a frame.</summary>
    public static bool Click(string name)
    {
        GameObject go = FindActive(name);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return false;
        }
        Collider c = go.GetComponent<Collider>();
        if (c == null || !c.enabled)
        {
            Console.WriteLine(name + " can't be clicked");
            return false;
        }
        // NGUI's camera hands the touch to the topmost collider: a cover over the object takes it.
        GameObject hit = go;
        foreach (Transform child in go.transform)
        {
            Collider cover = child.GetComponent<Collider>();
            if (child.gameObject.activeInHierarchy && cover != null && cover.enabled && cover.bounds.Intersects(c.bounds))
            {
                Console.WriteLine(name + " is covered by " + child.name);
                hit = child.gameObject;
                break;
            }
        }
        hit.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Step();
        return hit == go;
    }

    /// <summary>NAME may hold spaces: the longest prefix that names an active object with a UIInput wins. Runs a frame.</summary>
    public static bool Type(string rest)
    {
        string[] words = rest.Split(' ');
        for (int n = words.Length; n >= 1; n--)
        {
            GameObject go = FindActive(string.Join(" ", words, 0, n));
            UIInput field = go != null ? go.GetComponent<UIInput>() : null;
            if (field == null) continue;
            field.value = string.Join(" ", words, n, words.Length - n);
            Engine.Step();
            return true;
        }
        Console.WriteLine("no active input in: " + rest);
        return false;
    }

    /// <summary>Holds the key down for a frame; with a NAME after the code, also sends OnKey to that object,
    /// as NGUI's camera does to the selected one.</summary>
    public static bool Key(string rest)
    {
        int sp = rest.IndexOf(' ');
        string name = sp < 0 ? null : rest.Substring(sp + 1).Trim();
        KeyCode code;
        if (!Enum.TryParse(sp < 0 ? rest : rest.Substring(0, sp), out code))
        {
            Console.WriteLine("unknown key: " + rest);
            return false;
        }
        GameObject go = name == null ? null : FindActive(name);
        if (name != null && go == null)
        {
            Console.WriteLine("no active object named " + name);
            return false;
        }
        Input.PressKey(code);
        if (go != null) go.SendMessage("OnKey", code, SendMessageOptions.DontRequireReceiver);
        Engine.Step();
        return true;
    }

    /// <summary>Drags the mouse 200 pixels from the middle of the screen over a few frames.</summary>
    public static void Swipe(string dir)
    {
        Vector3 from = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
        Vector3 d = dir == "up" ? Vector3.up : dir == "down" ? Vector3.down : dir == "left" ? Vector3.left : Vector3.right;
        const int steps = 4;
        for (int i = 0; i <= steps; i++)
        {
            Input.SetMouse(from + d * (200f * i / steps), true);
            Engine.Step();
        }
        Input.SetMouse(from + d * 200f, false);
        Engine.Step();
    }

    /// <summary>The scene name and each active object with a label, sprite, input, slider or button, indented.</summary>
    public static string ShowScreen()
    {
        StringBuilder b = new StringBuilder("scene " + Engine.SceneName + "\n");
        foreach (GameObject root in Roots()) Show(root.transform, 0, b);
        return b.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder b)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string what = Describe(t.gameObject);
        if (what != null)
        {
            b.Append(new string(' ', depth * 2) + t.name + what + "\n");
            depth++;
        }
        foreach (Transform c in t) Show(c, depth, b);
    }

    static string Describe(GameObject go)
    {
        StringBuilder b = new StringBuilder();
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && label.enabled) b.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled) b.Append(" [" + sprite.spriteName + "]");
        UIInput field = go.GetComponent<UIInput>();
        if (field != null) b.Append(" input \"" + field.value + "\"");
        UISlider slider = go.GetComponent<UISlider>();
        if (slider != null) b.Append(" slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        UIButton button = go.GetComponent<UIButton>();
        if (button != null) b.Append(button.isEnabled ? " (button)" : " (button, disabled)");
        return b.Length == 0 ? null : ":" + b;
    }
}

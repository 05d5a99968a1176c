// The start: does the engine player's part. Loads the first scene, then reads commands (from standard
// input, or from the file named as the argument), one a line: wait S, click NAME, type NAME TEXT,
// key CODE, swipe up|down|left|right, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Assembly.Load("Game");
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;

        Engine.Start("GameStart");
        // A few frames, so the first screen's Start methods have run before the first command.
        Engine.Run(0.1f);

        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            switch (cmd)
            {
                case "wait":
                    Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    Engine.Step();
                    break;
                case "swipe":
                    Swipe(rest);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + cmd);
                    break;
            }
        }
        return 0;
    }

    /// <summary>The first active object with that name (or path A/B), depth first over the scene.</summary>
    static GameObject FindActive(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in Roots())
        {
            GameObject found = FindIn(root.transform, parts);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject FindIn(Transform t, string[] parts)
    {
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == parts[parts.Length - 1] && Matches(t, parts)) return t.gameObject;
        foreach (Transform c in t)
        {
            GameObject found = FindIn(c, parts);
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

    /// <summary>As NGUI's camera does: the object must have an enabled collider to be hit.</summary>
    static void Click(string name)
    {
        GameObject go = FindActive(name);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        Collider c = go.GetComponent<Collider>();
        if (c == null || !c.enabled)
        {
            Console.WriteLine(name + " can't be clicked");
            return;
        }
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Step();
    }

    static void Type(string rest)
    {
        // NAME may hold spaces: the longest prefix that names an active object with a UIInput wins.
        string[] words = rest.Split(' ');
        for (int n = words.Length; n >= 1; n--)
        {
            string name = string.Join(" ", words, 0, n);
            GameObject go = FindActive(name);
            UIInput field = go != null ? go.GetComponent<UIInput>() : null;
            if (field == null) continue;
            field.value = string.Join(" ", words, n, words.Length - n);
            Engine.Step();
            return;
        }
        Console.WriteLine("no active input in: " + rest);
    }

    static void Swipe(string dir)
    {
        Vector3 from = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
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

    static void Show()
    {
        Console.WriteLine("scene " + Engine.SceneName);
        foreach (GameObject root in Roots()) Show(root.transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string what = Describe(t.gameObject);
        if (what != null)
        {
            Console.WriteLine(new string(' ', depth * 2) + t.name + what);
            depth++;
        }
        foreach (Transform c in t) Show(c, depth);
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

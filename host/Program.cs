// The start: does the engine player's part. Loads the first scene, then reads commands (from standard
// input, or from the file named as the argument), one a line: wait S, click NAME, type NAME TEXT,
// key CODE [NAME], swipe up|down|left|right, show, quit.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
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
                    Commands.Click(rest);
                    break;
                case "type":
                    Commands.Type(rest);
                    break;
                case "key":
                    Commands.Key(rest);
                    break;
                case "swipe":
                    Commands.Swipe(rest);
                    break;
                case "show":
                    Console.Write(Commands.ShowScreen());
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
}

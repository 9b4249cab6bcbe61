/*
 * Drives the game from standard input: options are read in pairs, Player is reset with them, the
 * scenes are registered, and scene 0 is loaded and drawn once. Each input line is then split into
 * a command and its argument and passed to the matching Player call. A report follows, showing the
 * frame and the log lines not yet printed. The count of printed lines is the only state kept
 * between commands.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start program: loads the menu scene on the engine stand-in and plays it from commands typed
/// on standard input, printing after each one what the frame drew and the new log lines.
/// </summary>
public static class Program
{
    private const string Usage =
        "Options: --width 640 --height 960 --platform Android|IPhonePlayer --prefs FILE\n" +
        "Commands: show | click TEXT-OR-NUMBER | key H|Q|S | drag X1 Y1 X2 Y2 | wait SECONDS | background | quit";

    public static int Main(string[] args)
    {
        int width = 640;
        int height = 960;
        var platform = RuntimePlatform.Android;
        string prefs = "game.prefs";

        // A final option name with no value is ignored; an unknown name prints the usage and exits
        // with 2 before anything loads.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--width":
                    width = int.Parse(args[i + 1]);
                    break;
                case "--height":
                    height = int.Parse(args[i + 1]);
                    break;
                case "--platform":
                    platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
                    break;
                case "--prefs":
                    prefs = args[i + 1];
                    break;
                default:
                    Console.WriteLine(Usage);
                    return 2;
            }
        }

        Player.Reset(width, height, platform, prefs);
        Scenes.Register();
        Player.Load(0);
        Player.Frame();
        Console.WriteLine(Usage);
        // Starting at 0 prints every log line written while the menu loaded and drew its first
        // frame.
        int printedLines = Print(0);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two pieces: "click Play Game" gives the command "click"
            // and the argument "Play Game".
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "show":
                        Player.Frame();
                        break;
                    case "click":
                        if (!Player.Click(argument))
                        {
                            Console.WriteLine("No control '" + argument + "' was drawn.");
                        }
                        break;
                    case "key":
                        // Key names are matched ignoring case, so "key q" works; an unknown name
                        // throws ArgumentException, which is caught below.
                        Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
                        break;
                    case "drag":
                        // The invariant culture keeps the point as the decimal mark; fewer than
                        // four numbers throws IndexOutOfRangeException, caught below, and extra
                        // numbers are ignored.
                        float[] p = Array.ConvertAll(argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
                        Player.Drag(new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                        break;
                    case "wait":
                        Player.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "background":
                        Player.Background();
                        break;
                    case "quit":
                        return 0;
                    default:
                        Console.WriteLine(Usage);
                        continue;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Unknown commands and these bad-argument errors skip the report; any other
                // exception leaves Main and ends the program.
                Console.WriteLine(Usage);
                continue;
            }

            printedLines = Print(printedLines);
        }

        return 0;
    }

    /// <summary>
    /// Prints the last frame and the log lines after the first printedLines; returns the new count.
    /// </summary>
    private static int Print(int printedLines)
    {
        Console.WriteLine(Player.Report());

        for (int i = printedLines; i < Player.Log.Count; i++)
        {
            Console.WriteLine("log: " + Player.Log[i]);
        }

        Console.WriteLine();
        return Player.Log.Count;
    }
}

// The start: does the engine's part for the game's scripts in src/. It loads a scene built in code
// from the real classes, runs its frames (60 a game second, only when the input says so) and takes
// typed input, one command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scene scene = args.FirstOrDefault() == "benchmark03"
            ? Benchmark03Scene.Load(args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? int.Parse(args[2]) : (int?)null)
            : CockpitScene.Load();
        string line;
        while ((line = Console.ReadLine()) != null && scene.Run(line))
        {
        }
    }
}

public abstract class Scene
{
    public const int FramesPerSecond = 60;

    const string Help = "commands: wait SECONDS | mouse X Y | slider red|green|blue|range|sprite VALUE | click jump|r|g|b | show | quit";

    public static void Wait(float seconds)
    {
        for (int frame = (int)Math.Round(seconds * FramesPerSecond); frame > 0; frame--)
        {
            Engine.RunFrame(1f / FramesPerSecond);
        }
    }

    public abstract string Show();

    // Runs a command that only this scene has; false when the line is none of them.
    protected virtual bool Command(string[] words)
    {
        return false;
    }

    protected static bool Number(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);
    }

    // Runs one line of input; false once the input asks to quit.
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0] == "quit")
        {
            return false;
        }
        if (words.Length == 1 && words[0] == "show")
        {
            Console.Write(Show());
        }
        else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out float seconds) && seconds >= 0f)
        {
            Wait(seconds);
        }
        else if (!Command(words))
        {
            Console.WriteLine(Help);
        }
        return true;
    }
}

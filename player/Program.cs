// The start: runs the game on the engine stand-in. Typed lines on standard input drive it:
// "tap NAME" presses and releases the pointer on the named active object, "wait S" runs S seconds of
// game time. After each line it prints the active scene and the texts that the screen shows.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? args[0] : Scenes.First);
        Host.Step();
        Console.WriteLine(Scenes.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Trim().Split(' ', 2);
            if (parts[0] == "tap" && parts.Length == 2)
            {
                GameObject target = GameObject.Find(parts[1]);
                if (target != null) Host.Tap(target);
                else Console.WriteLine("no active object named " + parts[1]);
            }
            else if (parts[0] == "wait" && parts.Length == 2)
            {
                Host.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
            }
            else if (parts[0].Length > 0)
            {
                Console.WriteLine("commands: tap NAME, wait SECONDS");
                continue;
            }
            Console.WriteLine(Scenes.Screen());
        }
    }
}

// The start: runs the game on the engine stand-in. Typed lines on standard input drive it:
// "tap TARGET" presses and releases the pointer there, "drag TARGET TARGET" presses on the first,
// moves the pointer to the second over a few frames and releases it there, "wait S" runs S seconds
// of game time, "look" prints the characters (name, position, hp) and the built towers (name,
// position, slot, level). A target is NAME (the first active object so named), NAME#N (the Nth,
// from 1) or X,Y (that point of the world, as the main camera sees it). After each line it prints
// the active scene and the texts that the screen shows.
using System;
using System.Globalization;
using System.Linq;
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
            string[] targets = parts.Length == 2 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
            if (parts[0] == "tap" && parts.Length == 2)
            {
                Vector2? point = Point(parts[1]);
                if (point != null) { Host.Press(point.Value); Host.Step(); Host.Release(); Host.Step(); }
            }
            else if (parts[0] == "drag" && targets.Length == 2)
            {
                Vector2? from = Point(targets[0]), to = Point(targets[1]);
                if (from != null && to != null)
                {
                    Host.Press(from.Value);
                    Host.Step();
                    for (int i = 1; i <= 5; i++) { Host.MovePointer(from.Value + (to.Value - from.Value) * (i / 5f)); Host.Step(); }
                    Host.Release();
                    Host.Step();
                }
            }
            else if (parts[0] == "wait" && parts.Length == 2)
            {
                Host.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
            }
            else if (parts[0] == "look" && parts.Length == 1)
            {
                foreach (CharacterBase c in UnityEngine.Object.FindObjectsOfType<CharacterBase>().Where(c => c.active))
                    Console.WriteLine("  " + c.name + " at " + At(c) + " hp " + c.Hp + "/" + c.MaxHp);
                foreach (FortressItem f in UnityEngine.Object.FindObjectsOfType<FortressItem>())
                    Console.WriteLine("  " + f.name + " at " + At(f) + " on " + f.fortressManager.transform.parent.name + " level " + f.countLevel1
                        + (f.countLevel2 + f.countLevel3 > 0 ? " branches " + f.countLevel2 + "/" + f.countLevel3 : ""));
            }
            else if (parts[0].Length > 0)
            {
                Console.WriteLine("commands: tap TARGET, drag TARGET TARGET, wait SECONDS, look (TARGET: NAME, NAME#N or X,Y)");
                continue;
            }
            Console.WriteLine(Scenes.Screen());
        }
    }

    // Where on the screen a target is: the point X,Y of the world, or the Nth active object so named.
    static Vector2? Point(string target)
    {
        string[] xy = target.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        int hash = target.LastIndexOf('#');
        int n = hash > 0 && int.TryParse(target.Substring(hash + 1), out int index) && index > 0 ? index : 0;
        string name = n > 0 ? target.Substring(0, hash) : target;
        GameObject go = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ElementAtOrDefault(Math.Max(n, 1) - 1);
        if (go == null) Console.WriteLine("no active object " + target);
        return go != null ? Host.ScreenPointOf(go) : (Vector2?)null;
    }

    static string At(Component c)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0:0.0},{1:0.0}", c.transform.position.x, c.transform.position.y);
    }
}

// The start: does Unity's part. Builds the scene, runs the player loop and reads one command a
// line from standard input, printing the status line after each. End of input quits the game.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine(Commands.Launch(args.Length > 0 ? args[0] : "playerprefs.json"));
        Console.WriteLine(Commands.Usage);
        string line;
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Commands.Run(line));
        }
        if (!PlayerLoop.HasQuit) Commands.Run("quit");
        return 0;
    }
}

// The start: does the engine's part of starting the game. It is not Unity; see Host and Scenes.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Loads the title, then takes a typed command a line until quit has ended it or input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        Host.Start(Array.IndexOf(args, "--area-view") >= 0);
        Host.Print();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Command(line.Trim());
            if (!Application.QuitRequested)
                Host.Print();
        }
    }
}

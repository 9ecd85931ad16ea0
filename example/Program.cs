using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line.Trim()))
            {
                Console.WriteLine("Unknown command: " + line + " (wait SECONDS, click NAME, toggle NAME, key KEYCODE, axis NAME VALUE, screen)");
            }
        }
    }
}

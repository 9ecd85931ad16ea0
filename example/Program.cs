using System;
using UnityEngine;

public static class Program
{
    // The saved PlayerPrefs, in the current folder, as Unity keeps them on the device.
    const string PrefsFile = "playerprefs.txt";

    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "Startup", () => PlayerPrefs.Load(PrefsFile));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line.Trim()))
            {
                Console.WriteLine("Unknown command: " + line + " (wait SECONDS, click NAME, toggle NAME, key KEYCODE, axis NAME VALUE, slide NAME VALUE, platform NAME, tilt X Y Z, screen)");
            }
        }
        PlayerPrefs.Save(PrefsFile);
    }
}

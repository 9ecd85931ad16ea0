// Stand-in for Unity's Application and RuntimePlatform (UnityEngine): the host sets the platform;
// OpenURL and Quit print what they were asked and keep it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        // Stub-only: what OpenURL and Quit were asked, for the host and tests.
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            openedUrls.Add(url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }
    }
}

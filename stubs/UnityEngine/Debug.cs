// Stand-in for Unity's Debug (UnityEngine): writes to the console and keeps each line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        // Stub-only: every line logged, for tests.
        public static readonly List<string> history = new List<string>();

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Write("Error: " + message);

        static void Write(string line)
        {
            history.Add(line);
            Console.WriteLine(line);
        }
    }
}

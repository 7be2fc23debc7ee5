// Stand-in for the Unity engine's Debug: log lines go to the console and to a list the host reads; drawing does nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly List<string> logged = new List<string>();

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Write("Exception: " + exception.GetType().Name + ": " + exception.Message); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static void Write(string line)
        {
            Console.Out.WriteLine(line);
            logged.Add(line);
        }
    }
}

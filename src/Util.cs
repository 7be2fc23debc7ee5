/*
 * Small helpers: a pass-through for Time.deltaTime, extension methods that give a Vector3 with one
 * coordinate replaced, a keyed list of debug lines and a debug line drawer.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Util
{
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }

    /// <summary>
    /// Vector3 is a struct, so v is a copy and the caller's vector stays unchanged; write pos =
    /// pos.X(0).
    /// </summary>
    public static Vector3 X(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 Z(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    /// <summary>
    /// Lines to show on screen, one a key kept up to date; timed lines are only logged.
    /// </summary>
    public static class Debug
    {
        public class DebugLine
        {
            public string line;
            public object value;
        }

        public static readonly List<DebugLine> DebugLinesPersistent = new List<DebugLine>();

        /// <summary>
        /// Keys match by exact string equality; an update keeps the line in its place and a new key
        /// is appended, so lines stay in the order their keys first appeared.
        /// </summary>
        public static void Persistent(string key, object value)
        {
            for (int i = 0; i < DebugLinesPersistent.Count; i++)
            {
                if (DebugLinesPersistent[i].line.Equals(key))
                {
                    DebugLinesPersistent[i].value = value;
                    return;
                }
            }
            DebugLinesPersistent.Add(new DebugLine { line = key, value = value });
        }

        public static void Log(string text, float seconds)
        {
            UnityEngine.Debug.Log(text);
        }
    }

    public static class Draw
    {
        /// <summary>
        /// Draws one line from from to to in the Scene view for a single frame.
        /// </summary>
        public static void Arrow(Vector3 from, Vector3 to)
        {
            UnityEngine.Debug.DrawLine(from, to);
        }
    }
}

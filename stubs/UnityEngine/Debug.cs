// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to standard error (the player log) and to Debug.Lines (stand-in only); drawing is a no-op.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every logged line ("Log: ...", "Warning: ...", "Error: ...", "Exception: ..."), for tests (stand-in only).</summary>
        public static readonly List<string> Lines = new List<string>();

        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Lines.Add(line);
            Console.Error.WriteLine(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
    }
}

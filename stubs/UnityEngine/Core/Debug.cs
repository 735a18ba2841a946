// Stand-in for UnityEngine.Debug (no engine here): writes to the console.
using System;

namespace UnityEngine
{
    public class Debug
    {
        // Where log lines go; the host and tests may send them elsewhere.
        public static Action<string> Output = Console.WriteLine;

        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Output(Convert.ToString(message));
        }

        public static void LogWarning(object message)
        {
            Output("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Output("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Output("Exception: " + exception);
        }
    }
}

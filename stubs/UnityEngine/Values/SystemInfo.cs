// Stand-in for UnityEngine's SystemInfo (no engine here): describes the machine the game runs on.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceModel
        {
            get { return Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        // Memory in megabytes.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
        }
    }
}

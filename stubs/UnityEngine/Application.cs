// Stand-in for the Unity engine (UnityEngine.Application): app identity, a platform and reachability the host sets, and opened URLs recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static string identifier { get; set; } = "com.example.game";
        public static string version { get; set; } = "1.0";
        /// <summary>Settable by the host (stand-in only).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>Settable by the host (stand-in only).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Every URL OpenURL was given (stand-in only).</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }

        internal static void Clear()
        {
            identifier = "com.example.game"; version = "1.0";
            platform = RuntimePlatform.LinuxPlayer; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            openedURLs.Clear();
        }
    }
}

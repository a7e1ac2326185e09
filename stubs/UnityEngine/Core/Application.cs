// Stand-in for the Unity engine (core): Application, Screen and SystemInfo of an Android phone; data under env UNITY_DATA.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string streamingAssets;

        /// <summary>Every URL that OpenURL was asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        internal static string DataRoot
        {
            get
            {
                string d = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_DATA") is string s && s.Length > 0 ? s : "PlayerData");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public static string persistentDataPath => DataRoot;
        public static string dataPath { get { string d = Path.Combine(DataRoot, "Data"); Directory.CreateDirectory(d); return d; } }
        public static string streamingAssetsPath => streamingAssets ??= FindStreamingAssets();
        /// <summary>
        /// These values are fixed: the platform always reads as Android and never as the editor,
        /// and the network always reads as reachable over the local network, whatever the host
        /// machine is.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static string version => "2.1.3"; // the app's own, HouseDrawingModel.VersionNumber
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        static string FindStreamingAssets()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "StreamingAssets")) || File.Exists(Path.Combine(d.FullName, "QuateDor.csproj")))
                        return Path.Combine(d.FullName, "StreamingAssets");
            return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        }

        public static void OpenURL(string url)
        {
            // In this stub the URL is only recorded and logged, while Unity hands it to the system
            // to open.
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Here Quit only logs and raises quitting, and the process keeps running; in Unity, Quit
        /// ends the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }

        internal static void Logged(string message, string trace, LogType type) => logMessageReceived?.Invoke(message, trace, type);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        static ScreenOrientation orientationValue = ScreenOrientation.Portrait;

        public static ScreenOrientation orientation
        {
            get => orientationValue;
            set
            {
                orientationValue = value;
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                if (value != ScreenOrientation.AutoRotation && landscape != width > height) SetResolution(height, width, true);
            }
        }

        /// <summary>
        /// The fullscreen argument is ignored in this stub.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class SystemInfo
    {
        static string id;

        public static string deviceUniqueIdentifier => id ??= Hex(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)));
        public static string deviceModel => "Generic Android Phone";
        public static bool supportsGyroscope => true;

        static string Hex(byte[] b) => Convert.ToHexString(b).ToLowerInvariant();
    }
}

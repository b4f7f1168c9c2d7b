// Stand-in for UnityEngine's Application (Unity engine): always playing, a plain version, the data folders
// (Engine.SetFolders or defaults outside the checkout), OpenURL logged, Quit ends Engine.Run.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_PersistentDataPath;
        private static string s_PlayerFolder;

        public static bool isPlaying => true;

        public static bool isEditor => false;

        /// <summary>
        /// Always true here; in Unity it follows whether the player has focus.
        /// </summary>
        public static bool isFocused => true;

        public static bool isBatchMode => false;

        public static bool runInBackground { get; set; } = true;

        public static string version => "1.0.0";

        public static string productName => "Game";

        public static string companyName => "DefaultCompany";

        public static int targetFrameRate { get; set; } = -1;

        // Default: <local application data>/UnityStandIn/Game, made if missing.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string baseDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(baseDir))
                    {
                        baseDir = Path.GetTempPath();
                    }
                    s_PersistentDataPath = Path.Combine(baseDir, "UnityStandIn", productName);
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        // <player folder>/Data; the player folder defaults to <temp>/UnityStandIn-Player, made if missing.
        public static string dataPath
        {
            get
            {
                if (s_PlayerFolder == null)
                {
                    s_PlayerFolder = Path.Combine(Path.GetTempPath(), "UnityStandIn-Player");
                }
                Directory.CreateDirectory(s_PlayerFolder);
                return Path.Combine(s_PlayerFolder, "Data").Replace('\\', '/');
            }
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string temporaryCachePath => Path.Combine(Path.GetTempPath(), "UnityStandIn-Cache");

        public static void OpenURL(string url) => Engine.Write("[open url] " + url);

        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>
        /// The exit code is ignored here; Unity's player exits the process with it.
        /// </summary>
        public static void Quit(int exitCode) => Quit();

        internal static void SetFolders(string persistentDataPath, string playerFolder)
        {
            s_PersistentDataPath = persistentDataPath;
            s_PlayerFolder = playerFolder;
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Application, a desktop (Linux) player; opening a URL and taking a
// screenshot are written to the log (the renderer stand-in).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static bool isPlaying => true;

        /// <summary>
        /// Reachability comes only from PLAYER_ONLINE being exactly "1", unlike Unity, which checks
        /// the device's network.
        /// </summary>
        public static NetworkReachability internetReachability =>
            Environment.GetEnvironmentVariable("PLAYER_ONLINE") == "1" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.Equals(CultureInfo.InvariantCulture))
                    return SystemLanguage.English;
                if (culture.TwoLetterISOLanguageName == "zh")
                    return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "nb":
                    case "nn":
                    case "no": return SystemLanguage.Norwegian;
                    case "sr":
                    case "hr":
                    case "bs": return SystemLanguage.SerboCroatian;
                }
                CultureInfo neutral = culture.IsNeutralCulture ? culture : culture.Parent;
                string english = neutral.EnglishName.Split(' ', '(')[0];
                return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    // Unity on Linux uses a folder under the user's config directory named for
                    // company and product; here it is PLAYER_DATA_DIR or a folder under the temp
                    // path, cached until Reset.
                    string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = Path.Combine(Path.GetTempPath(), "player-data");
                    Directory.CreateDirectory(dir);
                    s_PersistentDataPath = Path.GetFullPath(dir);
                }
                return s_PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string dir = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// These are fixed values, unlike Unity, which reads them from the build's player settings.
        /// </summary>
        public static string version => "1.0";

        public static string bundleIdentifier => "com.example.game";

        public static string identifier => bundleIdentifier;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void OpenURL(string url) => Console.Out.WriteLine("[OpenURL] " + url);

        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);

        public static void CaptureScreenshot(string filename, int superSize)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Directory.GetCurrentDirectory(), filename);
            Console.Out.WriteLine("[Screenshot] " + path);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            // The stub writes an empty file and ignores superSize, unlike Unity, which saves a PNG
            // of the rendered frame.
            File.WriteAllBytes(path, new byte[0]);
        }

        public static void Quit() => EngineHost.s_QuitRequested = true;

        internal static void Reset() => s_PersistentDataPath = null;
    }
}

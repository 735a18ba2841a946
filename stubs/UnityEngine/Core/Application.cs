// Stand-in for UnityEngine.Application (no engine here): an Android phone; the persistent data folder and the data
// folder come from settings.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        private static string persistentPath;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.game.match3"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        // The project's Assets folder as the editor has it (its Resources, its StreamingAssets): the folder named by the
        // setting GAME_DATA_PATH (environment), else one in the temporary folder; never the game's shipped Resources.
        public static string dataPath
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return Folder(string.IsNullOrEmpty(setting) ? Path.Combine(Path.GetTempPath(), "game-data") : setting.TrimEnd('/', '\\'));
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder(Path.Combine(Path.GetTempPath(), "game-cache")); }
        }

        // The folder named by the setting GAME_PERSISTENT_DATA_PATH (environment), else one under the user's local data.
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    string setting = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    persistentPath = string.IsNullOrEmpty(setting)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "match3-game")
                        : setting;
                }
                return Folder(persistentPath);
            }
            set { persistentPath = value; }
        }

        private static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }
}

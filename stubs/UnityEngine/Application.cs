// Stand-in for the Unity engine's Application: the platform the host sets, quitting, and the level loads, which the
// engine carries out at the end of the frame with the builder the host registered for that scene name; the folder
// for the player's files (under the system temp folder) and the camera and microphone permissions, which the player
// grants when asked; the device's language, the system's (the process's UI culture).
namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>The device's language: the UI culture's, by its English name; English where Unity names none.</summary>
        public static SystemLanguage systemLanguage { get; set; } = Language(System.Globalization.CultureInfo.CurrentUICulture);

        static SystemLanguage Language(System.Globalization.CultureInfo culture)
        {
            SystemLanguage language;
            return System.Enum.TryParse(culture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.English;
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isLoadingLevel
        {
            get { return Engine.IsLoadingScene; }
        }

        public static int targetFrameRate { get; set; } = -1;

        static UserAuthorization granted;

        /// <summary>A folder for the player's files that outlives the run.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "GamePersistentData");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Asks the player for the permissions; the player grants them.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            if ((granted & mode) != mode)
                Debug.Log("Permission prompt: the player allows " + mode);
            granted |= mode;
            return new AsyncOperation { isDone = true };
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return (granted & mode) == mode;
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestScene(name);
        }

        /// <summary>Builds the named scene beside the objects already loaded.</summary>
        public static void LoadLevelAdditive(string name)
        {
            Engine.RequestScene(name, true);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return Engine.RequestScene(name, true);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    [System.Flags]
    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        Android
    }
}

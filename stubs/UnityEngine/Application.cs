// Stand-in for the Unity engine's Application: the platform the host sets, quitting, and the level loads, which the
// engine carries out at the end of the frame with the builder the host registered for that scene name; the folder
// for the player's files (under the system temp folder) and the camera and microphone permissions, which the player
// grants when asked, the prompt closing in the next frame; the device's language, the system's (the process's UI culture).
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
        static readonly System.Collections.Generic.List<AsyncOperation> prompts = new System.Collections.Generic.List<AsyncOperation>();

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

        /// <summary>Asks the player for the permissions; the player grants them, and the prompt closes in the next frame.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            if ((granted & mode) != mode)
                Debug.Log("Permission prompt: the player allows " + mode);
            granted |= mode;
            var prompt = new AsyncOperation();
            prompts.Add(prompt);
            return prompt;
        }

        /// <summary>Engine-facing: a new frame closes the prompts open.</summary>
        internal static void ClosePrompts()
        {
            foreach (var prompt in prompts)
                prompt.isDone = true;
            prompts.Clear();
        }

        /// <summary>Engine-facing: as the phone first is, nothing allowed and no prompt open.</summary>
        internal static void Reset()
        {
            granted = 0;
            prompts.Clear();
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

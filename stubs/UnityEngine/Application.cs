// Stand-in for the Unity engine's Application: the platform the host sets, quitting, and the level loads, which the
// engine carries out at the end of the frame with the builder the host registered for that scene name.
namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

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

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestScene(name);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        Android
    }
}

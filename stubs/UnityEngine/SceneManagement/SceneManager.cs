// Stand-in for the Unity engine's SceneManager: loads a scene as Application.LoadLevel does.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }
    }
}

// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in, not Unity's code).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}

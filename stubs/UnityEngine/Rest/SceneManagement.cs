// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in, not Unity's code).
// Only the namespace is needed: game code imports it and calls nothing in it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

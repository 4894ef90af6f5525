// Stand-in for Unity's UnityEngine.Application and Resources (engine stand-in, not Unity's code).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineLoop.dataFolder);
                return EngineLoop.dataFolder;
            }
        }

        public static void LoadLevel(string name) => EngineLoop.RequestScene(name);
        public static void Quit() => EngineLoop.QuitRequested = true;
        /// <summary>
        /// OpenURL only records the address in EngineLoop.OpenedUrls, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.OpenedUrls.Add(url);
    }

    public static class Resources
    {
        public static Object Load(string path) => EngineLoop.LoadResource(path);
        public static T Load<T>(string path) where T : Object => EngineLoop.LoadResource(path) as T;
    }
}

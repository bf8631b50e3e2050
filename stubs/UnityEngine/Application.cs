// Stand-in for Unity's Application, SceneManager and Screen: they tell the host (EngineHost) what the game asks for.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            EngineHost.RaiseUrlOpened(url);
        }

        public static void Quit() => EngineHost.RaiseQuitRequested();
    }

    /// A phone screen in portrait.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static int sleepTimeout { get; set; } = -2;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// The host rebuilds the scene (EngineHost.SceneLoadRequested).
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RaiseSceneLoadRequested(sceneBuildIndex);
    }
}

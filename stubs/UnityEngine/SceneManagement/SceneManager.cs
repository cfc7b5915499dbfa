// Stand-in for the engine: UnityEngine.SceneManagement.SceneManager, loading through the host's scene table.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in Unity, the load happens at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}

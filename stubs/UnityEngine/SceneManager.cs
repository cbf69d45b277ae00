// Stand-in for the Unity engine's scene loading: a scene is the builder the host registered for its index.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.LoadScene(sceneBuildIndex);
    }
}

// Stand-in for Unity's UnityEngine.SceneManagement, not the engine: the load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            // Any index is taken, unlike Unity, which refuses one not in the build.
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}

// Stand-in for the Unity engine: the active scene's root objects (the host reads them to print the screen).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return "Main"; } }
        public GameObject[] GetRootGameObjects() { return global::UnityEngine.Scene.s_roots.ToArray(); }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }
    }
}

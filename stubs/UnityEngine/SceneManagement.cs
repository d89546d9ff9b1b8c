// Stand-in for the Unity engine (not Unity's code): scene loading; what a scene holds is built by the host
// (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // progress 0.3, 0.6, 0.9 over the next three frames; on the fourth the current scene's objects are destroyed
        // (not prefabs), the registered builder runs and isDone turns true.
        // A name not registered is logged as an error and gives null.
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Runtime.LoadSceneAsync(sceneName); }
    }
}

// Stand-in for the Unity engine (not rebuilt): scene loading. Scenes are not written: LoadScene
// destroys what was not marked DontDestroyOnLoad and raises sceneLoaded, where the host builds
// the scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        private static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                    Object.Destroy(go);
            }
            _active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _active = new Scene();
            sceneLoaded = null;
        }
    }
}

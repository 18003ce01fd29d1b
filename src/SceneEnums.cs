using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SceneEnums
{
    public enum SceneID
    {
        SceneDev
    }
}

public static class LoadingManagerExtension
{
    /// <summary>Loads the scene on the next frame, through a coroutine of the caller.</summary>
    public static void ExecuteLoading(this MonoBehaviour owner, SceneEnums.SceneID scene)
    {
        owner.StartCoroutine(Load(scene));
    }

    private static IEnumerator Load(SceneEnums.SceneID scene)
    {
        yield return null;
        SceneManager.LoadScene(scene.ToString());
    }
}

using UnityEngine;
/// <summary>
/// 继承自MonoBehaviour的单例
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    [Header("Singleton")]
    [SerializeField]
    private bool _IsPersistent;

    public static T Instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet. The result can still be null.
    /// </summary>
    public static T InstanceAwake()
    {
        // Unity's overloaded == counts a destroyed object that is still assigned as unset.
        if(Instance == null)
        {
            Instance = FindObjectOfType(typeof(T)) as T;      
        }

        return Instance;
    }

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
        }
        else if (Instance != this as T)
        {
            // A second copy destroys its own GameObject and the first instance is kept.
            GameObject.Destroy(gameObject);
            return;
        }

        if (_IsPersistent)
            DontDestroyOnLoad(Instance);
    }

    protected virtual void OnDestroy()
    {
        // A persistent instance keeps its static reference after destroy, and a second copy
        // destroying itself leaves the first one's.
        if (!_IsPersistent && Instance == this as T)
            Instance = null;
    }

   
}

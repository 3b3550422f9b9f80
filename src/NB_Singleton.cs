using UnityEngine;

public class NB_Singleton<T> : MonoBehaviour where T : NB_Singleton<T>
{
    public static T Instance;

    // The first one alive stays (one kept through DontDestroyOnLoad included); a later copy removes itself.
    protected virtual void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = (T)this;
    }
}

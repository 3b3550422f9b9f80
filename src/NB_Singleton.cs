using UnityEngine;

public class NB_Singleton<T> : MonoBehaviour where T : NB_Singleton<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}

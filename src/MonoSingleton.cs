using UnityEngine;

/// <summary>
/// A scene singleton: Instance is the scene's T, found once, or made on a new GameObject when the
/// scene has none. init runs once, from Awake or from the first Instance call.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>, new()
{
    private static T instance;
    private bool isInit;

    public static bool isInstanceReady { get { return instance != null && instance.isInit; } }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            instance.InitOnce();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }
        InitOnce();
    }

    private void InitOnce()
    {
        if (!isInit)
        {
            isInit = true;
            init();
        }
    }

    protected virtual void init()
    {
    }
}

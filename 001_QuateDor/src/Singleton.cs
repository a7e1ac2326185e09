using System;

/// <summary>
/// One lazily made instance of T (private constructors too); Init runs once when it is made.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)Activator.CreateInstance(typeof(T), true);
                instance.Init();
            }
            return instance;
        }
    }

    protected virtual void Init()
    {
    }

    protected static TObject Instantiate<TObject>(TObject original) where TObject : UnityEngine.Object
    {
        return UnityEngine.Object.Instantiate(original);
    }

    protected static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}

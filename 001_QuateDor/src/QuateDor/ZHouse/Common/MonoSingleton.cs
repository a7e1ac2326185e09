using UnityEngine;

namespace QuateDor.ZHouse.Common
{
    /// <summary>
    /// A component that lives once: Instance finds it on the GameObject named after T, or makes that
    /// object, and keeps it across scenes.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = GameObject.Find(typeof(T).Name);
                    if (go == null)
                    {
                        go = new GameObject(typeof(T).Name);
                    }
                    instance = go.GetComponent<T>();
                    if (instance == null)
                    {
                        instance = go.AddComponent<T>();
                    }
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }
    }
}

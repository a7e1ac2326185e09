/*
 * Loads assets from Unity Resources relative to one base folder fixed at construction, and clones
 * them into the scene. Load and Instantiate log an error and return null for a missing asset,
 * while LoadAll returns null instead of an empty array.
 */
using System.Collections.Generic;
using UnityEngine;

//资源加载类
public class ResourceManager
{
    string resourcePath;

    public ResourceManager(string resourcePath)
    {
        // resourcePath must not be null, since its Length is read here.
        if (resourcePath.Length == 0)
        {
            this.resourcePath = string.Empty;
        }
        else
        {
            this.resourcePath = resourcePath;
        }
    }

    public T[] LoadAll<T>() where T : Object
    {
        Object[] objs = Resources.LoadAll(resourcePath, typeof(T));
        // Resources.LoadAll filters by typeof(T), so every element fits the typed array that
        // CopyTo fills.
        T[] tObjs = new T[objs.Length];
        objs.CopyTo(tObjs, 0);
        if (tObjs.Length == 0)
        {
            return null;
        }
        return tObjs;
    }

    public T[] LoadAll<T>(string filename) where T : Object
    {
        // Example: base "UI" and filename "Icons" load every matching asset under UI/Icons.
        Object[] objs = Resources.LoadAll(resourcePath + "/" + filename, typeof(T));
        T[] tObjs = new T[objs.Length];
        objs.CopyTo(tObjs, 0);
        if (tObjs.Length == 0)
        {
            return null;
        }
        return tObjs;
    }

    public T Load<T>(string filename) where T : Object
    {
        Object obj = Resources.Load(resourcePath + "/" + filename, typeof(T));
        // Unity's Object truth test treats a missing asset as false.
        if (obj)
        {
            return obj as T;
        }
        else
        {
            Debug.LogError("资源 [" + resourcePath + "/" + filename + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

    public T Load<T>() where T : Object
    {
        Object obj = Resources.Load(resourcePath, typeof(T));
        if (obj)
        {
            return obj as T;
        }
        else
        {
            Debug.LogError("资源 [" + resourcePath + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

    public T Instantiate<T>(string filename, Vector3 position, Quaternion rotation) where T : Object
    {
        Object obj;

        // Relies on Load having found the asset; the clone is placed at position with rotation and
        // has no parent.
        obj = Load<T>(filename);
        obj = Object.Instantiate(obj, position, rotation);

        if (obj)
        {
            return obj as T;
        }
        else
        {
            Debug.LogError("资源 [" + resourcePath + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

    /// <summary>
    /// The clone keeps the prefab's own position and rotation.
    /// </summary>
    public T Instantiate<T>(string filename) where T : Object
    {
        Object obj = Load<T>(filename);
        obj = Object.Instantiate(obj);

        if (obj)
        {
            return obj as T;
        }
        else
        {
            Debug.LogError("资源 [" + resourcePath + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

    //自定义节点
    public static GameObject Instantiate(GameObject obj, Transform trs)
    {
        obj = Object.Instantiate(obj);
        // Setting transform.parent keeps the clone's world position, so it stays where it was
        // created instead of moving to trs.
        obj.transform.parent = trs;
        if (obj)
        {
            return obj;
        }
        else
        {
            Debug.LogError("资源 [" + obj + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

    //自定义节点
    public static GameObject Instantiate(GameObject obj, Vector3 position, Quaternion rotation, Transform trs)
    {
        obj = Object.Instantiate(obj, position, rotation);
        obj.transform.parent = trs;
        if (obj)
        {
            return obj;
        }
        else
        {
            Debug.LogError("资源 [" + obj + "] 不存在...请查看路径是否正确！！！");
        }
        return null;
    }

}

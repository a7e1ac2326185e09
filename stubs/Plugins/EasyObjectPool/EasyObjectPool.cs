// Stand-in for EasyObjectPool (MarchingBytes): named pools of reusable objects kept under the pool's object; a pool's template is Resources.Load(poolName).
using System.Collections.Generic;
using UnityEngine;

namespace MarchingBytes
{
    public class EasyObjectPool : MonoBehaviour
    {
        public static EasyObjectPool instance;

        readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
        readonly Dictionary<GameObject, string> poolOf = new Dictionary<GameObject, string>();

        void Awake()
        {
            instance = this;
        }

        public GameObject GetObjectFromPool(string poolName, Vector3 position, Quaternion rotation)
        {
            GameObject go = null;
            if (free.TryGetValue(poolName, out Stack<GameObject> stack))
            {
                while (go == null && stack.Count > 0)
                {
                    go = stack.Pop();
                }
            }
            if (go == null)
            {
                // Where the library builds each pool from a prefab set up in the inspector and
                // gives null, with an error, for an unknown pool name, this stub loads a template
                // named poolName from Resources whenever no free instance is left.
                go = Instantiate(Resources.Load<GameObject>(poolName), transform);
                go.name = poolName;
                poolOf[go] = poolName;
            }
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        public void ReturnObjectToPool(GameObject go)
        {
            if (!poolOf.TryGetValue(go, out string poolName))
            {
                Debug.LogWarning("Specified object is not a pooled instance: " + go.name);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            if (!free.TryGetValue(poolName, out Stack<GameObject> stack))
            {
                free[poolName] = stack = new Stack<GameObject>();
            }
            if (!stack.Contains(go))
            {
                stack.Push(go);
            }
        }
    }
}

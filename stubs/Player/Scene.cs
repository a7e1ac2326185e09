// Stand-in for Unity's player: the app's first scene, the objects the code looks up by name.
using MarchingBytes;
using UIControl;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scene
{
    /// <summary>
    /// Makes the scene's root objects with the app's scripts. Standalone: "Init" with AppStart and
    /// Init. Embedded (the app inside the Android host): "MsgManager", which the host talks to.
    /// </summary>
    public static void Load(bool embedded)
    {
        PlayerLoop.Reset();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        UIRoot.Instance.gameObject.AddComponent<PhoneBackKey>();
        new GameObject("Lighting").AddComponent<Light>();
        new GameObject("GridPlane");
        new GameObject("EasyObjectPool").AddComponent<EasyObjectPool>();
        if (embedded)
        {
            new GameObject("MsgManager").AddComponent<MsgManager>();
        }
        else
        {
            GameObject init = new GameObject("Init");
            init.AddComponent<AppStart>();
            init.AddComponent<Init>();
        }
    }
}

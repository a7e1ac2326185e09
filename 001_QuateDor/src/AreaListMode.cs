/*
 * Switches an area-list screen on and off as a mode. OnStart loads the prefab from resources, and
 * it must run before Show. Show builds a fresh copy under the screen UI's "Menu" node as its last
 * child. Hide and OnRelease destroy that copy.
 */
using UnityEngine;

using QuateDor.ZHouse.Unity;

using QuateDor.ZHouse.Unity.Managers;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Helper;

public class AreaListMode : IMode
{
    private GameObject prefab;
    private GameObject instance;

    public void OnStart()
    {
        prefab = Resources.Load<GameObject>(PathConfig.AREA_LIST);
    }

    public void Show()
    {
        instance = GameObject.Instantiate<GameObject>(prefab);
        instance.transform.SetParent(UIManager.Instance.ScreenUIRoot.Find("Menu"),false);
        instance.transform.SetAsLastSibling();
        instance.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (instance)
        {
            GameObject.Destroy(instance);
        }
    }

    public void OnRelease()
    {
        Hide();
    }

    public void OnUpdate()
    {

    }

    public void OnLateUpdate()
    {

    }
    public void PreShow()
    {
      
    }

}

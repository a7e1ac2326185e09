/*
 * Points the edit camera's CameraMovement at a selected object and makes it orbit one marker at a
 * time. Init subscribes SetTargetShow to the "PropertyChange" event. Prepare leaves edit mode and
 * fills list with the "Target" transforms under the object's "Property" children, and SetUp
 * re-enters edit mode. SetTarget and SetTargetShow both track the current entry in last, and
 * Release hides the "Property" group again.
 */
using UnityEngine;

/// <summary>
/// 实景选中时相机运动的管理类
/// </summary>
public class CameraMovementDriver : Singleton<CameraMovementDriver>
{
    //控制相机运动
    private CameraMovement cameraMove;

    protected override void Init()
    {
        EventDispatcher.AddListener<int>("PropertyChange", SetTargetShow);
        // Runs at singleton setup, so HouseDriver's camera manager must already hold CameraEdit.
        cameraMove = HouseDriver.Instance.CMgr.CameraEdit.GetComponent<CameraMovement>();
    }

    /// <summary>
    /// 设置值（切到自身模式的时候）
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="passValue"></param>
    public void Prepare(GameObject obj, float[] passValue)
    {
        //退出当前的设置
        cameraMove.ExitEdit();
        //设置成这次属性的中心
        Setting(obj, passValue);
    }
    /// <summary>
    /// 让相机移动设置为可编辑状态
    /// </summary>
    public void SetUp()
    {
        cameraMove.EnterEdit();
    }

    private Transform parent;
    /// <summary>
    /// 给属性赋值给相机
    /// </summary>
    /// <param name="obj"></param>
    private void Setting(GameObject obj, float[] passValue)
    {
        Transform propertyParent ;
        if (!obj)
        {
            propertyParent = parent.Find("Property");
            return;
        }

        // Only a two-value array is read, as orbit distance then height; any other length keeps
        // the camera's current values.
        if (passValue.Length == 2)
        {
            cameraMove.Distance = passValue[0];
            cameraMove.height = passValue[1];
        }

        cameraMove.center = obj.transform;
        parent = obj.transform;
        propertyParent = parent.Find("Property");
        propertyParent.gameObject.SetActive(true);
        // Each "Property" child is expected to own a "Target" child, so list[i].parent is the i-th
        // child and list[i].parent.parent is "Property" itself; SetTargetShow and SetTarget rely
        // on this.
        list = new Transform[propertyParent.childCount];
        for (int i = 0; i < propertyParent.childCount; i++)
        {
            list[i] = propertyParent.GetChild(i).Find("Target");
        }
        foreach (var t in list)
        {
            t.parent.gameObject.SetActive(false);
        }
        // Makes the first entry the orbit target, while every group stays hidden until
        // SetTargetShow shows one.
        SetTarget(0);
    }
    //设置编辑的目标
    private Transform[] list;
    private Transform last;

    public void SetTargetShow(int index)
    {
        if (null == list || list.Length == 0)
            return;
        // Re-shows the "Property" group, for instance after Release hid it, before swapping which
        // child is visible.
        if (last != null && last.parent != null &&last.parent.parent != null && last.parent.parent.gameObject.activeSelf == false)
            last.parent.parent.gameObject.SetActive(true);
        if (last != null && last.parent != null )
            last.parent.gameObject.SetActive(false);
        last = list[index];
        if (last != null && last.parent != null)
            last.parent.gameObject.SetActive(true);
    }
    /// <summary>
    /// 设置编辑物体
    /// </summary>
    /// <param name="index"></param>
    public void SetTarget(int index)
    {
        if (null == list || list.Length == 0)
            return;
        // Hides the previous entry's group; the new entry is not shown here.
        if (last)
        {
            last.parent.gameObject.SetActive(false);
        }
        last = list[index];
        cameraMove.target = last;
        cameraMove.RefreshMeath();
    }

    /// <summary>
    /// 退出当前的编辑场景
    /// </summary>
    public void Release()
    {
        //退出相机的属性编辑模式
        cameraMove.ExitEdit();
        //清除相机的移动关联
        if (cameraMove.target)
        {
            cameraMove.target = null;
        }
        if (parent != null)
        {
            Transform propertyParent = parent.Find("Property");
            propertyParent.gameObject.SetActive(false);
        }
    }
}

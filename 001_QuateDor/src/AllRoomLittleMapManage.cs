/*
 * Shows and hides a whole-house map canvas from this object's button, and hides it again from a
 * Close button found under the parent. Each time the map opens, the orthographic map camera is
 * moved 50 units above the house centre, and its size is set to the house extent plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllRoomLittleMapManage : MonoBehaviour {
    public Canvas bigmapCanvas;
    public Camera mapCamera;
    public Button closeButton;
    Button thisbutton;
    float size;
    bool show = false;
    // Use this for initialization
    void Awake () {
        closeButton = transform.parent.Find("AllRoomCanvas/SelectPoint/Close").gameObject.GetComponent<Button>();
        thisbutton = gameObject.GetComponent<Button>();
        thisbutton.onClick.AddListener(SwichMapShow);
        closeButton.onClick.AddListener(CloseMap);
    }

    void SwichMapShow()
    {
        show = !show;
        if (show)
        {

            Vector3 v = QuateDor.ZHouse.Helper.HouseHelper.GetHouseCenterPosition(out size);
            mapCamera.gameObject.transform.position = v + Vector3.up * 50;
            mapCamera.orthographicSize = size + 1;

        }
        bigmapCanvas.enabled = show;
    }

    void CloseMap()
    {
        // This flips the shared flag rather than forcing it to false, so the next press of the map
        // button reopens the map and re-centres the camera.
        show = !show;
        bigmapCanvas.enabled = show;
    }
}

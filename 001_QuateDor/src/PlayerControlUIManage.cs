/*
 * Shows and hides the full-house map during the walkthrough and keeps the player marker on it.
 * ShowMap places an orthographic camera above the house center, sized to the house, and enables
 * the map canvas. CloseMap runs from the close button or from a still press outside the map.
 * bigmapCanvas and allroommapCanvas both come from the AllRoomCanvas object. So the canvas that
 * ShowMap and CloseMap toggle is the one Update checks, and the marker only moves while the map is
 * shown. Opening and closing also swap MYInput's ignoreUIName list, so the two methods must stay
 * paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Common;
using QuateDor.ZHouse.HouseLine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.UI;
using QuateDor.ZHouse.Models;

public class PlayerControlUIManage : MonoBehaviour
{
    /// <summary>
    /// The canvas that ShowMap enables and CloseMap disables. It is found at the same path as
    /// allroommapCanvas.
    /// </summary>
    private Canvas bigmapCanvas;
    private RectTransform bigmapRectTransform;
    private RectTransform littlemapRectTransform;
    private Button littlemapButton, closeButton;
    public Camera playerModelCamera;
    public RenderTexture renderTexturePhone;
    public RenderTexture renderTextureIpad;
    private Canvas allroommapCanvas;
    private Canvas playerIconCanvas;
    private RectTransform allroommapRect;
    private RectTransform allRoomCanvas;
    /// <summary>
    /// The player marker. Update sets its anchored position every frame while the map is open.
    /// </summary>
    public RectTransform rect;
    /// <summary>
    /// Filled through the out parameter of HouseHelper.GetHouseCenterPosition and used to size the
    /// map camera.
    /// </summary>
    private float size;
    private Vector3 houseCenter = Vector3.zero;

    private void Awake()
    {
        // Only the iPad swaps the target texture. On other devices the camera keeps the texture
        // assigned in the inspector.
        if (Init.IsRunInIpad)
            playerModelCamera.targetTexture = renderTextureIpad;//否则设置分辨率太高显示不出来
        bigmapRectTransform = transform.Find("PlayerControlUI/LittleMap/AllRoomCanvas") as RectTransform;
        bigmapCanvas = bigmapRectTransform.gameObject.GetComponent<Canvas>();

        littlemapRectTransform = transform.Find("PlayerControlUI/LittleMap/ShowMap") as RectTransform;
        littlemapButton = littlemapRectTransform.GetComponent<Button>();
        if (littlemapButton)
        {
            littlemapButton.onClick.AddListener(ShowMap);
        }

        closeButton = transform.Find("PlayerControlUI/LittleMap/AllRoomCanvas/SelectPoint/LittleMapAllRoom/CloseButton").GetComponent<Button>();
        if (closeButton)
        {
            closeButton.onClick.AddListener(CloseMap);
        }

        allRoomCanvas = transform.Find("PlayerControlUI/LittleMap/AllRoomCanvas") as RectTransform;

        allroommapRect = transform.Find("PlayerControlUI/LittleMap/AllRoomCanvas/SelectPoint/LittleMapAllRoom") as RectTransform;
        // The map material follows the same device check as the render texture, so the image and
        // its material match.
        if (Init.IsRunInIpad)
            allroommapRect.GetComponent<RawImage>().material = Singleton<ResourcesHelper>.Instance.LittleMapForIpadMat();
        else
            allroommapRect.GetComponent<RawImage>().material = Singleton<ResourcesHelper>.Instance.LittleMapForPhoneMat();
        allroommapCanvas = allRoomCanvas.gameObject.GetComponent<Canvas>();
    }

    private void Update()
    {
        if (!allroommapCanvas.enabled)//点击全局地图时还要让玩家点更新
            return;

        // A press counts here only when it is not over UI and the pointer has not moved, so a drag
        // never closes the map. GetMouseButton stays true while the button is held, so this check
        // repeats every frame of a still press.
        if (!MYInput.HitUI && MYInput.DeltaPos == Vector2.zero && Input.GetMouseButton(0))
        {
            houseCenter = HouseHelper.GetHouseCenterPosition(out size);
            bool flag = Singleton<JumpRoomByFingerTouch>.Instance.isTouchInCollider(Input.mousePosition, allroommapRect, playerModelCamera);

            // A still press outside the map rect closes the map. A press inside leaves it open.
            if (!flag)
            {
                CloseMap();
            }
        }


        // Both the singleton and its follow target are checked, because the marker has nothing to
        // track before a follow target exists.
        if (Singleton<CameraHelper>.Instance != null && Singleton<CameraHelper>.Instance.cameraFollowTransform != null)
        {
            rect.anchoredPosition3D = Singleton<JumpRoomByFingerTouch>.Instance.WordPos(Singleton<CameraHelper>.Instance.cameraFollowTransform.position, allroommapRect, playerModelCamera);
        }
    }

    private void ShowMap()
    {
        Vector3 center = HouseHelper.GetHouseCenterPosition(out size);
        // Raises the camera 50 units above the center. Unity's orthographicSize is half the
        // visible height, so a size of 8 gives 9 and shows 18 units, one unit of margin on each
        // side.
        playerModelCamera.gameObject.transform.position = center + Vector3.up * 50;
        playerModelCamera.orthographicSize = size + 1;
        bigmapCanvas.enabled = true;

        // While the map is open, MYInput ignores no UI names. CloseMap puts the two names back.
        MonoSingleton<MYInput>.Instance.ignoreUIName = new List<string>();
    }

    private void CloseMap()
    {
        bigmapCanvas.enabled = false;

        MonoSingleton<MYInput>.Instance.ignoreUIName = new List<string>() { "ViewModeTitle", "ChangePlayerCamera" };
    }
}

/*
 * Shows a three-button edit panel (delete, rotate, mirror) next to the selected furniture item and
 * hides it again. Awake wires the buttons and subscribes to show and hide events for both ordinary
 * and wall-mounted furniture, and OnDestroy removes those subscriptions. A show event projects the
 * item's position to screen pixels, scales that into the panel's reference resolution, orients the
 * panel, and pops the buttons in with a tween. The item stored by the show handlers is the target
 * of every button click until a hide event clears it.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Common;


public class FurnitureEditorUI : MonoBehaviour
{
    /// <summary>
    /// Button transforms are found by child name in Awake, so this object must have children named
    /// deleteBtn, rotateBtn and mirrorBtn with Button components.
    /// </summary>
    RectTransform deleteBtn;
    RectTransform rotateBtn;
    RectTransform mirrorBtn;
    RectTransform anchorTransform;
    IFurniture currentFurniture;
    /// <summary>
    /// Reference canvas size used to map screen pixels to anchored units: width is fixed per device
    /// in Awake, while height is recomputed in each ShowUI to match the current screen aspect.
    /// </summary>
    float width = 750;
    float height = 1334;

    private void Awake()
    {
        // iPad runs use a 1536-wide reference layout and all others a 750-wide one.
        if(Init.IsRunInIpad)
        {
            width = 1536;
            height = 2048;
        }
        else
        {
            width = 750;
            height = 1334;
        }
        anchorTransform = GetComponent<RectTransform>();
        deleteBtn = transform.Find("deleteBtn").GetComponent<RectTransform>();
        rotateBtn = transform.Find("rotateBtn").GetComponent<RectTransform>();
        mirrorBtn = transform.Find("mirrorBtn").GetComponent<RectTransform>();
        deleteBtn.GetComponent<Button>().onClick.AddListener(OnDelete);
        rotateBtn.GetComponent<Button>().onClick.AddListener(OnRotate);
        mirrorBtn.GetComponent<Button>().onClick.AddListener(OnMirror);

        // Each event name maps to the ShowUI overload for its controller type; HideUI takes
        // IFurniture, so one method serves both hide events.
        EventDispatcher.AddListener<FurnitureController, float>("LAYOUT_SHOUEDITORUI", ShowUI);
        EventDispatcher.AddListener<FurnitureController>("LAYOUT_HIDEEDITORUI", HideUI);

        EventDispatcher.AddListener<TheWallFurnitureController,float>("LAYOUT_THEWALLSHOUEDITORUI", ShowUI);
        EventDispatcher.AddListener<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", HideUI);
    }

    private void Start()
    {
        // Runs after Awake, so the buttons start at zero scale and the panel is hidden until the
        // first show event.
        HideUI(null);
    }

    /// <summary>
    /// 镜像
    /// </summary>
    void OnMirror()
    {
        if (currentFurniture != null)
        {
            currentFurniture.Mirror();
        }
    }

    /// <summary>
    /// 旋转
    /// </summary>
    void OnRotate()
    {
        if (currentFurniture != null)
        {
            // Rotation is not applied here; the rotate UI is opened through an event carrying the
            // current item and a zero value.
            EventDispatcher.Trigger<IFurniture,float>("LAYOUT_SHOWROTATEUI", currentFurniture,0f);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    void OnDelete()
    {
        if (currentFurniture != null)
        {
            currentFurniture.Delete();
        }
    }

    /// <summary>
    /// Clearing currentFurniture makes clicks during or after the shrink tween do nothing; the
    /// argument is not used.
    /// </summary>
    void HideUI(IFurniture furniture)
    {
        currentFurniture = null;
        deleteBtn.DOScale(Vector3.zero, 0.2f);
        rotateBtn.DOScale(Vector3.zero, 0.2f);
        mirrorBtn.DOScale(Vector3.zero, 0.2f);
    }

    void ShowUI(FurnitureController furniture ,float delay)
    {
        float unit = 0.65f;
        Vector3 screenPoint;
        float angle = 310f;
        // 3D mode anchors the panel at the item's pivot with a fixed 310 degree tilt; 2D mode
        // anchors it at a footprint corner and tilts it with the item's yaw.
        if(furniture.is3DCamera)
        {
            angle = 310f;
            screenPoint = Singleton<HouseDriver>.Instance.CMgr.Camera3D.WorldToScreenPoint(furniture.Prefab().position);
        }
        else
        {
            // Adding 45 degrees turns the panel toward the footprint diagonal; for example a yaw
            // of 90 gives 135, applied below as a z rotation of -135.
            angle = furniture.Prefab().eulerAngles.y + 45f;
            float x = furniture.Prefab().localScale.x;
            float z = furniture.Prefab().localScale.z;
            // Absolute scales keep the corner offset at local (+x, +z) even after mirroring has
            // made a scale component negative.
            if (furniture.Prefab().localScale.x < 0)
            {
                x = furniture.Prefab().localScale.x * -1;
            }
            if (furniture.Prefab().localScale.z < 0)
            {
                z = furniture.Prefab().localScale.z * -1;
            }
            // Half the absolute scale, rotated by the item and added to its position, gives the
            // world position of one footprint corner, which the 2D camera turns into screen
            // pixels.
            screenPoint = Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(
                furniture.Prefab().rotation * new Vector3(x * 0.5f, 0f, z * 0.5f) + furniture.Prefab().position);
        }

        if(Init.IsRunInIpad)
        {
            // Height keeps the screen's aspect at the reference width; a 1080x1920 screen gives
            // 1920 * 750 / 1080 = 1333.3.
            height = (float)Screen.height * 1536f / (float)Screen.width;
        }
        else
        {
            height = (float)Screen.height * 750f / (float)Screen.width;
        }

            // Screen pixels become reference units; on that 1080x1920 screen a point at (540, 960)
            // maps to (375, 666.7).
            anchorTransform.anchoredPosition = new Vector2(
            screenPoint.x * (width / Screen.width),
            screenPoint.y * (height / Screen.height));

        
        // Near the bottom edge (reference y of 200 or less) the panel stays upright instead of
        // tilting.
        if (anchorTransform.anchoredPosition.y > 200f)
        {
            anchorTransform.localEulerAngles = new Vector3(0, 0, -angle);
        }
        else
        {
            anchorTransform.localEulerAngles = Vector3.zero;
        }

        currentFurniture = furniture;
        deleteBtn.DOScale(Vector3.one, 0.3f).SetDelay(delay);
        rotateBtn.DOScale(Vector3.one, 0.3f).SetDelay(delay);
        mirrorBtn.DOScale(Vector3.one, 0.3f).SetDelay(delay);

        // With unit 0.65 the buttons sit at (78, 45.5), (-78, 45.5) and (0, 91) relative to the
        // anchor.
        deleteBtn.anchoredPosition = new Vector2(120, 70) * unit;
        rotateBtn.anchoredPosition = new Vector2(-120, 70) * unit;
        mirrorBtn.anchoredPosition = new Vector2(0, 140) * unit;

        // Resetting each button's up vector keeps the icons upright in screen space while their
        // parent is tilted.
        deleteBtn.up = Vector2.up;
        rotateBtn.up = Vector2.up;
        mirrorBtn.up = Vector2.up;

        // Paving items get only the delete button; other items turn the rotate and mirror buttons
        // back on, since an earlier paving selection may have switched them off.
        if (furniture is PavingController)//地砖
        {
            rotateBtn.gameObject.SetActive(false);
            mirrorBtn.gameObject.SetActive(false);
        }
        else
        {
            rotateBtn.gameObject.SetActive(true);
            mirrorBtn.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Wall-mounted items are anchored at their pivot in 3D or at their bound centre in 2D, and
    /// only delete and mirror are shown.
    /// </summary>
    void ShowUI(TheWallFurnitureController windowAc,float delay)
    {
        float unit = 0.65f;
        Vector3 screenPoint;
        if(windowAc.is3DCamera)
        {
            screenPoint = Singleton<HouseDriver>.Instance.CMgr.Camera3D.WorldToScreenPoint(windowAc.Prefab().position);
        }
        else
        {
            screenPoint = Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(windowAc.BoundComponent.Center);
        }

        if (Init.IsRunInIpad)
        {
            height = (float)Screen.height * 1536f / (float)Screen.width;
        }
        else
        {
            height = (float)Screen.height * 750f / (float)Screen.width;
        }
        anchorTransform.anchoredPosition = new Vector2(
            screenPoint.x * (width / Screen.width),
            screenPoint.y * (height / Screen.height));

        // Vector from the anchor to the screen centre; the panel's up axis is turned along it so
        // the buttons open toward the middle of the screen.
        Vector2 anchorDistanceScreenCenter = new Vector2(width, height) * 0.5f - anchorTransform.anchoredPosition;
        float rotateAngle = MathHelper.Angle_360(anchorTransform.up, (Vector3)anchorDistanceScreenCenter);
        anchorTransform.up = anchorDistanceScreenCenter.normalized;

        currentFurniture = windowAc;
        // Re-enabled because a previous paving selection may have deactivated it.
        mirrorBtn.gameObject.SetActive(true);
        // The rotate button's scale is not touched here, so after HideUI it stays at zero size.
        deleteBtn.DOScale(Vector3.one, 0.3f).SetDelay(delay);
        mirrorBtn.DOScale(Vector3.one, 0.3f).SetDelay(delay);

        deleteBtn.anchoredPosition = new Vector2(120, 70) * unit;
        mirrorBtn.anchoredPosition = new Vector2(0, 140) * unit;

        deleteBtn.up = Vector2.up;
        rotateBtn.up = Vector2.up;
        mirrorBtn.up = Vector2.up;
    }

    /// <summary>
    /// Unsubscribes with the same names and handler types used in Awake, so the dispatcher stops
    /// calling into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<FurnitureController, float>("LAYOUT_SHOUEDITORUI", ShowUI);
        EventDispatcher.RemoveListener<FurnitureController>("LAYOUT_HIDEEDITORUI", HideUI);

        EventDispatcher.RemoveListener<TheWallFurnitureController,float>("LAYOUT_THEWALLSHOUEDITORUI", ShowUI);
        EventDispatcher.RemoveListener<TheWallFurnitureController>("LAYOUT_THEWALLHIDEEDITORUI", HideUI);
    }
}

/*
 * Drives a first-person perspective camera inside a room. A one-finger drag turns it around Y, and
 * a held finger moves it forward or backward depending on which screen half the pointer is in.
 * Positions arrive through EventDispatcher events added in Awake and removed in OnDestroy. The
 * room handlers start the camera 10 units in −X from the room center, turned −60°, then tween it
 * to the center facing 0° while the hand-painted UI follows the angle. CalculerAlignSegment then
 * derives two segments through the room center, inset from the walls, which the getters expose.
 */
using UnityEngine;
using DG.Tweening;
using Dest.Math;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;


public class CameraHandPaintedPerspectiveCtrl : MonoBehaviour
{
    public float sensitivityX = .1f;
    /// <summary>
    /// Accumulated yaw in degrees; SetRotate and the room handlers resync it so drags continue from
    /// the current facing.
    /// </summary>
    private float rotationX = 0;
    public float moveSpeed = 1f;
    public float heigth = 1.5f;


    /// <summary>
    /// Inset from each wall for the align segment; MaxWallDis is the smaller inset for the max
    /// segment. Both apply only when the room spans more than twice WallDis.
    /// </summary>
    public float WallDis = .6f;
    public float MaxWallDis = .2f;
    Camera camera;
    RoomController currentAlignRoomCtrl;
    Segment2 alignSegment2 = new Segment2(Vector2.zero, Vector2.up);
    Segment2 maxAlignSegment2 = new Segment2(Vector2.zero, Vector2.up);
    public RoomController GetRoomController {
        get {
            return currentAlignRoomCtrl;
        }
    }
    public Segment2 GetSegment2 {
        get {
            return alignSegment2;
        }
    }
    public Segment2 GetMaxSegment2 {
        get {
            return maxAlignSegment2;
        }
    }
    public Vector3 GetCurrentAlignRoomCenter {
        get {
            return currentAlignRoomCtrl.GetRoomCenter();
        }
    }

    void Awake()
    {
        camera = GetComponent<Camera>();
        EventDispatcher.AddListener<Vector3>("SetPerspectiveCameraPosition", SetPosition);
        EventDispatcher.AddListener("SetFirstRoomCenter", SetFirstRoomPosition);
        EventDispatcher.AddListener("SetRoomCenter", SetRoomPosition);
        EventDispatcher.AddListener("MoveCameraHanderUIOver", MoveCameraOver);
    }
    void Start() {
        SetHeight(heigth);
    }
    void Update()
    {
        // Input is ignored while the camera is off, the pointer is over UI, the export view is
        // open or the top camera is in use.
        if (!camera.enabled || MYInput.HitUI || HandPaintedPanel.Instance.PerspectiveHandPaintedUI.PerspectiveExportView.gameObject.activeInHierarchy || HandPaintedPanel.Instance.PerspectiveHandPaintedUI.IsTopCamera)
        {
            return;
        }
        if (Input.touchCount == 0)
        {
            return;
        }
        if (Input.touches[0].phase == TouchPhase.Moved)
        {
            rotationX += MYInput.GetSingleMove().x * sensitivityX;
            transform.localEulerAngles = new Vector3(0, rotationX, 0);
            HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraEluerAngle(rotationX);
        }
        else if (Input.touches[0].phase == TouchPhase.Stationary)
        {
            // Held-finger movement needs a max segment with nonzero extent, which
            // CalculerAlignSegment only produces for a wide enough room.
            if (maxAlignSegment2.Extent > 0.0001f)
            {
                Vector3 right = transform.position;
                // Pointer in the upper half moves forward, lower half backward, at moveSpeed units
                // per second.
                if (Input.mousePosition.y > Screen.height * 0.5f)
                {
                    right += transform.forward * moveSpeed * Time.deltaTime;
                }
                else
                {
                    right -= transform.forward * moveSpeed * Time.deltaTime;
                }
                transform.position = right;
            }
        }

    }
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<Vector3>("SetPerspectiveCameraPosition", SetPosition);
        EventDispatcher.RemoveListener("SetFirstRoomCenter", SetFirstRoomPosition);
        EventDispatcher.RemoveListener("SetRoomCenter", SetRoomPosition);
        EventDispatcher.RemoveListener("MoveCameraHanderUIOver", MoveCameraOver);
    }

   
    /// <summary>
    /// 设置高度 和初始转向
    /// </summary>
    /// <param name="height"></param>
    void SetHeight(float height)
    {
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
    }
    /// <summary>
    /// 设置旋转的角度
    /// </summary>
    /// <param name="rotate"></param>
    public void SetRotate(Vector3 rotate) {
        transform.eulerAngles = rotate;
        rotationX = transform.eulerAngles.y;
    }
    /// <summary>
    /// 设置具体的其实位置 房间中心
    /// </summary>
    /// <param name="pos"></param>
    void SetPosition(Vector3 pos)
    {
        transform.position = pos;
        CalculerAlignSegment();
    }
    public void SetFirstRoomPosition() {
        // currentAlignRoomCtrl is filled here through out. SetRoomPosition and
        // CalculerAlignSegment read it, and in this class it is assigned nowhere else, so
        // SetRoomPosition needs this call first.
        Vector2 center = RoomHelper.GetFirstRoomCenter(out currentAlignRoomCtrl).ToVector2();
        Vector3 targetPoint = center.ToVector3(heigth);
        transform.position = targetPoint - Vector3.right * 10f;//设置一个相对位置
        transform.localEulerAngles = new Vector3(0, -60f, 0);
        // Reset to 0 because the rotation tween ends facing yaw 0, so the next drag starts from
        // there.
        rotationX = 0;
        HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraEluerAngle(transform.localEulerAngles.y);
        transform.DORotate(Vector3.zero, 1, RotateMode.Fast).OnUpdate(() => {
            HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraEluerAngle(transform.localEulerAngles.y);
        });
        transform.DOMove(targetPoint, 1f);
        CalculerAlignSegment();
    }
    private void SetRoomPosition() {
        Vector2 center = currentAlignRoomCtrl.Center.ToVector2();
        Vector3 targetPoint = center.ToVector3(heigth);
        transform.position = targetPoint - Vector3.right * 10f;//设置一个相对位置
        transform.localEulerAngles = new Vector3(0, -60f, 0);
        rotationX = 0;
        HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraEluerAngle(transform.localEulerAngles.y);
        transform.DORotate(Vector3.zero, 1, RotateMode.Fast).OnUpdate(() =>
        {
            HandPaintedPanel.Instance.PerspectiveHandPaintedUI.FollowCameraEluerAngle(transform.localEulerAngles.y);

        });
        transform.DOMove(targetPoint, 1f);
        CalculerAlignSegment();
    }
    /// <summary>
    /// Casts 2D rays up and down from the room center to the room's inner polygon. A missed ray
    /// leaves that end at the center. For example, walls 5 apart with WallDis 0.6 and MaxWallDis
    /// 0.2 give segments 3.8 and 4.6 long. Spans of 2·WallDis or less collapse both to the center.
    /// </summary>
    public void CalculerAlignSegment() {
        if (currentAlignRoomCtrl != null)
        {
            Vector2 oriPoint = currentAlignRoomCtrl.GetRoomCenter().ToVector2();
            Vector2 topPoint = oriPoint;
            Vector2 downPoint = oriPoint;
            Vector2 maxTopPoint = oriPoint;
            Vector2 maxDownPoint = oriPoint;
            Polygon2 polygon2 = new Polygon2(currentAlignRoomCtrl.Room.InPolygon.ToVector2());
            Vector2 dir = Vector2.up;
            Ray2Polygon2Intr intr;
            Ray2 ray = new Ray2(oriPoint, dir);
            if (Intersection.FindRay2Polygon2(ref ray,polygon2,out intr))
            {
                topPoint = intr.Point0;
                maxTopPoint = intr.Point0;
            }

            dir = -Vector2.up;
            ray = new Ray2(oriPoint, dir);
            if (Intersection.FindRay2Polygon2(ref ray, polygon2, out intr))
            {
                downPoint = intr.Point0;
                maxDownPoint = intr.Point0;
            }

            // movedir points from top to bottom, so adding it moves the top end inward and
            // subtracting it moves the bottom end inward.
            Vector2 movedir = (downPoint - topPoint).normalized;
            if (Vector2.Distance(topPoint, downPoint) > WallDis*2)
            {
                topPoint = topPoint + movedir* WallDis;
                downPoint = downPoint + -movedir * WallDis;
                maxTopPoint = maxTopPoint + movedir * MaxWallDis;
                maxDownPoint = maxDownPoint + -movedir * MaxWallDis;
            }
            else
            {
                topPoint = oriPoint;
                downPoint = oriPoint;
                maxTopPoint = oriPoint;
                maxDownPoint = oriPoint;
            }
            alignSegment2 = new Segment2(topPoint, downPoint);
            maxAlignSegment2 = new Segment2(maxTopPoint, maxDownPoint);
        }
    }
    void MoveCameraOver() {
    }
    void OnDrawGizmos()
    {
    }
}

/*
 * Computes four elevated viewpoints around the box holding every renderer under the GameObject
 * named "Parent". It tweens the attached camera between them while keeping it aimed at
 * Global3D.Camera3DTarget. GetRenderBounds builds the box and GetHouse3DOutBounds turns it into
 * eight corners. GetHouseOutBoundBirdEyePoints pushes points out from the floor diagonals'
 * midpoint by an amount set by the camera's field of view. The points are computed on first access
 * and then cached until InitCamera recomputes them.
 */
using UnityEngine;
using DG.Tweening;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

public class CameraBirdEyeViewCtrl : MonoBehaviour {

    Camera CameraBirdEyeView;
    private Vector3[] birdEyePoints;
    private GameObject helpGo;
    float angle = 30f;
    [Range(0,30)]
    public float cameraHeight = 20;
    /// <summary>
    /// Scene changes after the first access are not reflected until InitCamera runs again.
    /// </summary>
    public Vector3[] GetBirdEyePoints {
        get {
            if (birdEyePoints == null) {
                CalculaBoundBirdEyePoints();
            }
            return birdEyePoints;
        }
    }

    float GetDistance {
        get {
            return GetBirdEyePoints[0].DistanceToPoint(GetBirdEyePoints[2])*0.5f;
        }
    }
    Vector3 GetCenter {
        get {
            return (GetBirdEyePoints[0] + GetBirdEyePoints[2])*0.5f;
        }
    }
    void Awake()
    {
        CameraBirdEyeView = GetComponent<Camera>();
        helpGo = new GameObject("helpGo");
        helpGo.transform.parent = this.transform;
    }

    private void Start()
    {
        transform.LookAt(Global3D.Camera3DTarget);    
    }
    public void InitCamera()
    {
        transform.position = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        CalculaBoundBirdEyePoints();
    }
    void CalculaBoundBirdEyePoints() {
        birdEyePoints = GetHouseOutBoundBirdEyePoints();
    }

    /// <summary>
    /// 将hosueout包括在其内的一个最小矩形
    /// </summary>
    /// <returns></returns>
    public Vector3[] GetHouseOutBoundBirdEyePoints() {
        // distance is halfDiagonal / sin(90° − half FOV), i.e. / cos, and usedDistance multiplies
        // by sin, giving halfDiagonal·tan(half FOV). For example, FOV 60 and a half diagonal of 10
        // put the points about 5.77 from the center.
        float fAngle = CameraBirdEyeView.fieldOfView * 0.5f;
        float sinOrigin = Mathf.Sin(fAngle * Mathf.Deg2Rad);
        float sinAngleCos = 90f - fAngle;
        float sinAngle = Mathf.Sin(sinAngleCos * Mathf.Deg2Rad);
        Vector3[] bounds = GetHouse3DOutBounds();//安正常情况下顺序，一定是相对应的，每一个对角点
        Vector3[] points = new Vector3[4];
        //两个角度处理
        Vector3 center = MathHelper.GetCenterPoint(bounds[1], bounds[3]);
        Vector3 direction = (bounds[1] - bounds[3]).normalized;
        
        // Rotating the diagonal's direction 90° in the XZ plane gives a perpendicular, so points 0
        // and 2 straddle the center across that diagonal.
        Vector3 toGet = new Vector3(-direction.z,0, direction.x);
        float distance = Vector3.Distance(center, bounds[3]) / sinAngle;
        float usedDistance = distance * sinOrigin;
        points[0] = center - toGet * usedDistance;
        points[2] = center + toGet * usedDistance;
        //====
        Vector3 otherCenter = MathHelper.GetCenterPoint(bounds[0], bounds[2]);
        direction = (bounds[2] - bounds[0]).normalized;
        toGet = new Vector3(-direction.z, 0, direction.x);
        distance = Vector3.Distance(otherCenter, bounds[2]) / sinAngle;
        usedDistance = distance * sinOrigin;
        // The box is axis-aligned, so both floor diagonals share one midpoint, and offsetting from
        // center equals offsetting from otherCenter.
        points[1] = center - toGet * usedDistance;
        points[3] = center + toGet * usedDistance;
        return points.ToVector3(cameraHeight);
    }
    /// <summary>
    /// 查詢場景獲得3d外框
    /// </summary>
    /// <returns></returns>
    public Vector3[] GetHouse3DOutBounds()
    {        
        // Corners 0–3 are the bottom face and 4–7 the top, each listed around its face, so 0/2 and
        // 1/3 are diagonal pairs.
        var bounds = GetRenderBounds(GameObject.Find("Parent").transform);
        var center = bounds.center;
        Vector3[] points = new Vector3[8];
        points[0] = center + new Vector3(bounds.size.x, -bounds.size.y, bounds.size.z) * 0.5f;
        points[1] = center + new Vector3(-bounds.size.x, -bounds.size.y, bounds.size.z) * 0.5f;
        points[2] = center + new Vector3(-bounds.size.x, -bounds.size.y, -bounds.size.z) * 0.5f;
        points[3] = center + new Vector3(bounds.size.x, -bounds.size.y, -bounds.size.z) * 0.5f;
        points[4] = center + new Vector3(bounds.size.x, bounds.size.y, bounds.size.z) * 0.5f;
        points[5] = center + new Vector3(-bounds.size.x, bounds.size.y, bounds.size.z) * 0.5f;
        points[6] = center + new Vector3(-bounds.size.x, bounds.size.y, -bounds.size.z) * 0.5f;
        points[7] = center + new Vector3(bounds.size.x, bounds.size.y, -bounds.size.z) * 0.5f;
        return points;
    }
  
     
	//提供房间全景摄影包围盒
	//实现参照VR vr上看到的包围盒不是按照单个大的MeshRender为根节点来判断，
	//而是决定于其子节点的MeshRend的center，然后求其均值，作为center
	// 因为与直接center.render的值不一样，故需要提供计算结果
    public Bounds GetRenderBounds(Transform parent)
    {
        // The averaged center only seeds the Bounds. It lies inside the union of the renderer
        // boxes, so after Encapsulate the result is that union. With no renderers the division by
        // a zero count gives NaN components.
        Vector3 Xyz = Vector3.zero;
        Renderer[] childrenArry = parent.GetComponentsInChildren<Renderer>();
        foreach (Renderer item in childrenArry)
        {
            Xyz += item.bounds.center;
        }
        Xyz = (Xyz / parent.GetComponentsInChildren<Renderer>().Length);
        Bounds bounds = new Bounds(Xyz, Vector3.zero);
        foreach (Renderer render in childrenArry)
        {
            bounds.Encapsulate(render.bounds);
        }
        return bounds;
    }
    /// <summary>
    /// 质量足够小时自动都用这个效果
    /// </summary>
    /// <param name="targetIndex"></param>
    public void MoveToTargetIndex(int targetIndex,float delay=0) {
        // Duration is distance × 0.01 plus delay: 200 units away gives 2 s, and delay lengthens
        // the tween rather than postponing its start.
        transform.DOMove(GetBirdEyePoints[targetIndex], transform.position.DistanceToPoint(GetBirdEyePoints[targetIndex])*0.01f+delay).OnUpdate(()=>{
            transform.LookAt(Global3D.Camera3DTarget);
        }).SetEase(Ease.Linear);
    
    }

    public void OnDrawGizmos()
    {
   
    }
}

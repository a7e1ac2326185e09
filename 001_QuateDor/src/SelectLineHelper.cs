/*
 * Draws selection highlights in two forms. Four three-point LineRenderers make corner brackets
 * around a BoundComponent's four corners, and a single mesh object fills the outline of a selected
 * wall or fictitious wall. Both are created lazily by InitLine on the first show. Release tears
 * them down and returns the lines to ResourcesHelper's pool. Showing a real wall also hands it to
 * SelectLockManager, but only once per selection until the wall highlight is hidden again.
 */
using UnityEngine;
using System.Linq;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Helper;

///<summary>
///选择高亮线控制类
///</summary>
public class SelectLineHelper : Singleton<SelectLineHelper>
{
    //家具、墙、地板等，实体物体的线
    protected LineRenderer[] boundSelectLines;
    /// <summary>
    /// Holder object for the wall highlight mesh; created in InitLine and destroyed in Release.
    /// </summary>
    protected GameObject go;
    /// <summary>
    /// The same Mesh instance the MeshFilter renders, so rewriting its vertices and triangles
    /// updates the highlight directly.
    /// </summary>
    protected Mesh goMesh;
    /// <summary>
    /// True while a real wall is shown, so repeated shows of it refresh only the mesh and do not
    /// reset the lock controls.
    /// </summary>
    private bool _isSelect = false;

    //用数学方法直接创建高亮线
    protected void InitLine()
    {
        // Each line is an L of three points with the corner in the middle, on the "2D" layer.
        // Positions start zeroed and the line hidden until SelectShowBound fills it.
        boundSelectLines = new LineRenderer[4];
        for (int i = 0; i < boundSelectLines.Length; i++)
        {
            boundSelectLines[i] = ResourcesHelper.Instance.GetLineRenderer();
            boundSelectLines[i].gameObject.layer = LayerMask.NameToLayer("2D");
            boundSelectLines[i].loop = false;
            boundSelectLines[i].startWidth = boundSelectLines[i].endWidth = 0.03f;
            boundSelectLines[i].material = ResourcesHelper.Instance.SelectMat();
            boundSelectLines[i].positionCount = 3;
            boundSelectLines[i].SetPositions(new Vector3[3]);
            boundSelectLines[i].enabled = false;
        }
        go = new GameObject("SelectWall");
        // The assignment expression yields the new Mesh, so goMesh and the filter share one
        // object.
        goMesh = go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().material = ResourcesHelper.Instance.SelectMat();
    }

    public void Release()
    {
        // boundSelectLines is null afterwards, so the next show rebuilds everything through
        // InitLine.
        if (boundSelectLines != null)
        {
            foreach (var item in boundSelectLines)
            {
                ResourcesHelper.Instance.ReturnObjectToPool(item.gameObject);
            }
            boundSelectLines = null;
        }
        if (goMesh)
        {
            Object.Destroy(goMesh);
        }
        if (go)
        {
            Object.Destroy(go);
        }
    }

    //显示高亮线,主要是两条线
    public void SelectShowBound(BoundComponent boundComponent, bool show)
    {
        // A null component returns before anything else, so hiding the brackets also needs a
        // non-null component.
        if (boundComponent == null)
        {
            return;
        }
        if (show)
        {
            if (boundSelectLines == null || goMesh == null)
            {
                InitLine();
            }
            // Arm length is a quarter of the size, capped at 0.5; for example, size.x of 1.2 gives
            // 0.3, and 3 gives 0.75, capped to 0.5. Abs keeps negative sizes usable.
            var x = boundComponent.Size.x.Abs() / 4;
            if (x > 0.5f) x = 0.5f;
            var z = boundComponent.Size.z.Abs() / 4;
            if (z > 0.5f) z = 0.5f;
            var axis = boundComponent.Axis;
            // normal is axis turned a quarter turn in the XZ plane; for example, axis (1, 0, 0)
            // gives normal (0, 0, 1).
            var normal = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);

            // All points are raised 0.1 in y. Corner 0's arms run along -normal and +axis, corner
            // 1's along -axis and -normal, corner 2's along +normal and -axis, and corner 3's
            // along +axis and +normal.
            boundSelectLines[0].SetPositions(
                new Vector3[] {
	                boundComponent.bounds[0] + new Vector3(0, 0.1f, 0) - normal * z,
	                boundComponent.bounds[0] + new Vector3(0, 0.1f, 0),
                    boundComponent.bounds[0] + new Vector3(0, 0.1f, 0) + axis * x
                }
            );
            boundSelectLines[1].SetPositions(
                new Vector3[] {
                    boundComponent.bounds[1] + new Vector3(0, 0.1f, 0) - axis * x,
	                boundComponent.bounds[1] + new Vector3(0, 0.1f, 0),
	                boundComponent.bounds[1] + new Vector3(0, 0.1f, 0) - normal * z
                }
            );
            boundSelectLines[2].SetPositions(
                new Vector3[] {
	                boundComponent.bounds[2] + new Vector3(0, 0.1f, 0) + normal * z,
	                boundComponent.bounds[2] + new Vector3(0, 0.1f, 0),
                    boundComponent.bounds[2] + new Vector3(0, 0.1f, 0) - axis * x
                }
            );
            boundSelectLines[3].SetPositions(
                new Vector3[] {
	                boundComponent.bounds[3] + new Vector3(0, 0.1f, 0) + axis * x,
	                boundComponent.bounds[3] + new Vector3(0, 0.1f, 0),
	                boundComponent.bounds[3] + new Vector3(0, 0.1f, 0) + normal * z
                }
            );
        }
        // Runs for hiding too; if nothing was ever shown, the array is null and this is skipped.
        if (boundSelectLines != null)
        {
            for (int i = 0; i < boundSelectLines.Length; i++)
            {
                boundSelectLines[i].enabled = show;
                //不同房间父类，框的颜色不一样
                if (boundComponent.Type >= L2LType.Furniture)
                {
                    // Types at or above L2LType.Furniture get the furniture colour, which relies
                    // on the enum's ordering.
                    boundSelectLines[i].material.color = Config3D.FurinitureSelectColor;
                }
                else
                {
                    boundSelectLines[i].material.color = Config3D.SelectColor;
                }
            }
        }

    }

    //显示高亮线,主要是墙
    public void SelectShowWall(WallBase wallBase, bool show)
    {
        if (show)
        {
            if (boundSelectLines == null || goMesh == null)
            {
                InitLine();
            }
            if (wallBase != null && wallBase.V1 != null && wallBase.V2 != null)
            {
                // The outline is raised 0.01 in y. UploadMeshData(false) keeps the mesh data
                // readable on the CPU after upload.
                goMesh.Clear();
                goMesh.vertices = wallBase.GetBoundPoints(Vector3.zero).ToList().OffsetToVector3(new Vector3(0, 0.01f, 0));
              
                goMesh.triangles = MeshHelper.TriangleIndex(0);
                goMesh.UploadMeshData(false);
                // Only the first show after a hide calls SetLockState, so clicking the lock
                // buttons is not undone by a refresh of the same selection.
                if (_isSelect)
                {
                    return;
                }
             
                SelectLockManager.Instance.SetLockState(wallBase);
                _isSelect = true;
            }
        }
        else
        {
            if (goMesh)
            {
                goMesh.Clear();
            }
            // Resetting the flag lets the next wall shown reposition the lock controls.
            _isSelect = false;
        }
    }

    //显示高亮线,主要是虚拟墙
    public void SelectShowWall(FictitiousWallBase wallBase, bool show)
    {
        if (show)
        {
            if (boundSelectLines == null || goMesh == null)
            {
                InitLine();
            }
            if (wallBase != null && wallBase.V1 != null && wallBase.V2 != null)
            {
                goMesh.Clear();
                // Same as the WallBase overload, but it leaves the lock controls and _isSelect
                // untouched.
                goMesh.vertices = wallBase.GetBoundPoints().ToList().OffsetToVector3(new Vector3(0, 0.01f, 0));
                goMesh.triangles = MeshHelper.TriangleIndex(0);
                goMesh.UploadMeshData(false);
            }
        }
        else
        {
            if (goMesh)
            {
                goMesh.Clear();
            }
        }
    }
}

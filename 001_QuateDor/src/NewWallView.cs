/*
 * Draws walls as they are being created. Each Update takes NewWallVertices from HouseDrawingModel
 * and sets it to null so a batch is used once. For every wall outline it triangulates the polygon
 * with Poly2Tri, adds a pooled looping LineRenderer and fills a pooled wall object's mesh with a
 * tiled material. After the batch it updates wall bearing and adjusts the draw point controller.
 * Update does not clear earlier walls, so drawn walls accumulate until Clear returns pooled
 * objects and destroys the per-wall materials.
 */
using DG.Tweening;
using Poly2Tri;
using System;
using System.Collections.Generic;
using UIControl;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using IxdaDor;

using UnityEngine;


public class NewWallView : IDisposable, IClear, IUpdate
{
    /// <summary>
    /// Pooled outline renderers, returned to the pool in Clear.
    /// </summary>
    private readonly List<LineRenderer> _singleWallLines;
    /// <summary>
    /// Pooled wall mesh objects, returned to the pool in Clear.
    /// </summary>
    private readonly List<GameObject> _singleWallMesh;
    /// <summary>
    /// Per-wall material copies owned here and destroyed in Clear; the shared copy-mode material is
    /// never added.
    /// </summary>
    private readonly List<Material> _wallMats;

    private readonly Material _lineMat;
    /// <summary>
    /// Template copied for each wall, so tiling values set on one wall do not affect the others.
    /// </summary>
    private readonly Material _outWallMeshMat;

    /// <summary>
    /// Taken once at construction; Update reads and resets NewWallVertices on this instance.
    /// </summary>
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;
    public NewWallView()
    {
        _singleWallLines = new List<LineRenderer>();
        _singleWallMesh = new List<GameObject>();
        _wallMats = new List<Material>();

        _lineMat = ResourcesHelper.Instance.OutWall2DMat();
        _outWallMeshMat = new Material(ResourcesHelper.Instance.OutWallMeshMat());
    }

    public void Dispose()
    {
        Show(false);
        Clear();
    }

    public void Clear()
    {
        foreach (var item in _singleWallMesh)
        {
            ResourcesHelper.Instance.ReturnObjectToPool(item);
        }
        _singleWallMesh.Clear();

        foreach (var mat in _wallMats)
        {
            UnityEngine.Object.Destroy(mat);
        }
        _wallMats.Clear();

        foreach (var item in _singleWallLines)
        {
            ResourcesHelper.Instance.ReturnObjectToPool(item.gameObject);
        }
        _singleWallLines.Clear();
    }

    public void Show(bool isShow)
    {
        for (int i = 0; i < _singleWallLines.Count; i++)
        {
            _singleWallLines[i].enabled = isShow;
        }
        for (int i = 0; i < _singleWallMesh.Count; i++)
        {
            _singleWallMesh[i].SetActive(isShow);
        }
    }

    public void Update()
    {
        if (_model.NewWallVertices == null)
        {
            return;
        }
        var wallList = _model.NewWallVertices;
        // Nulling marks the batch as consumed so the next frame does not draw it again.
        _model.NewWallVertices = null;

        //new wall mesh
        foreach (var item in wallList)
        {


            Polygon polygon = new Polygon(item.ToPolygonPoint());
            // A vertex lying on an edge makes triangulation throw; the last draw step is undone
            // and Update returns. Walls already drawn from this batch stay, and the bearing update
            // and point adjustment are skipped.
            try
            {
                P2T.Triangulate(polygon);
            }
            catch (PointOnEdgeException)
            {
                UIPage.ShowPage<DebugShow>("墙长度不匹配");
                UIManager.Instance.DrawUI.Undo();
                return;
            }
            Vector2[] newMeshV;
            int[] newTriangles;
            polygon.Build(out newMeshV, out newTriangles);


            //新墙线
            var lineRenderer = ResourcesHelper.Instance.GetLineRenderer();
            lineRenderer.loop = true;
            lineRenderer.endWidth = lineRenderer.startWidth = 0.02f;
            lineRenderer.material = _lineMat;
            // The outline uses the raw vertices; only the mesh is lifted to Wall2DY below.
            lineRenderer.positionCount = item.Length;
            lineRenderer.SetPositions(item);
            lineRenderer.enabled = true;
            _singleWallLines.Add(lineRenderer);

            //新墙
            var cube = ResourcesHelper.Instance.GetSingleWallBg();
            // The pooled object's own mesh is cleared and refilled for this wall.
            Mesh meshObj = cube.GetComponent<MeshFilter>().mesh;
            Material material;
            // Copy-figure mode uses the shared material; otherwise a tracked copy is made so
            // tiling is per wall.
            if (CopyFigure.Instance.OnShowFigure)
            {
                material = ResourcesHelper.Instance.WallMashOnCopymode();
            }
            else
            {
                material = new Material(_outWallMeshMat);
                _wallMats.Add(material);
            }
            cube.GetComponent<Renderer>().material = material;
            

            Vector3 start, end;
            // Tiling equals the outline's XZ extent; e.g. a wall spanning 4 by 0.2 gives _TiledX 4
            // and _TiledY 0.2.
            item.BoundsPoint(out start, out end);
            material.SetFloat("_TiledX", end.x - start.x);
            material.SetFloat("_TiledY", end.z - start.z);
            meshObj.Clear(false);
            // The triangulated 2D vertices are lifted to height Wall2DY; UVs are derived from
            // them, so they must be set first.
            meshObj.vertices = newMeshV.ToVector3(Config3D.Wall2DY);
            meshObj.uv = MathHelper.PloygonUV(meshObj.vertices);
            meshObj.triangles = newTriangles;
            meshObj.RecalculateBounds();
            meshObj.RecalculateNormals();
            meshObj.UploadMeshData(false);
            _singleWallMesh.Add(cube);
        }

        // Runs once after every wall in the batch has been drawn.
        Singleton<HouseDriver>.Instance.WMgr.UpdateWallBearing();
        var pointController = Singleton<HouseDriver>.Instance.HMgr.GetDrawPointController();
        if (pointController != null)
        {
            pointController.AdjustPoint();
        }
    }
}

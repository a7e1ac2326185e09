/*
 * Serializable records passed between the wall, outline, mesh and save code: wall endpoint links,
 * wall and outline points, polygons paired with points, mesh build requests, short walls and local
 * save entries. Apart from WallsPTP's fallback ids, WallPointOut's coordinate rounding and
 * LocalHouseDataForUI's display formatting, the types only store what their constructors are
 * given.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Models
{
    [System.Serializable]
    public class WallsPTP
    {
        /// <summary>
        /// Vertex ids of the wall ends. When OutlineP1 and OutlineP2 are set, they override these
        /// through P1New and P2New.
        /// </summary>
        public string P1;
        public string P2;
        public string WallId;
        public float WallHeight;
        public float WallWide;
        public Vector3[] WallSePoints;
        public Vector3[] WallPoints;
        public string OutlineP1;
        public string OutlineP2;
        public Vector3 PreOutLine;
        public Vector3 NextOutLine;
        /// <summary>
        /// Starts empty so components can be added without a null check.
        /// </summary>
        public List<BoundComponent> ListBoundComponent = new List<BoundComponent>();

        public WallsPTP()
        {

        }

        public WallsPTP(string p1, string p2)
        {
            P1 = p1;
            P2 = p2;
        }

        public string P1New
        {
            get
            {
                // Falls back to P1 when OutlineP1 is null or empty.
                return string.IsNullOrEmpty(OutlineP1) ? P1 : OutlineP1;
            }
        }

        public string P2New
        {
            get
            {
                return string.IsNullOrEmpty(OutlineP2) ? P2 : OutlineP2;
            }
        }
    }

    [System.Serializable]
    public class WallPointContent
    {
        public int Index;
        public float IndexOfComponent;

        public WallPointContent(int inde, float inof)
        {
            Index = inde;
            IndexOfComponent = inof;
        }
    }

    [System.Serializable]
    public class WallPoint
    {
        public Vector3 Point;
        public string Pointid;
        public string VetexP0;
        public float NextLineTickness;
        /// <summary>
        /// Both constructors overwrite this default with their argument.
        /// </summary>
        public bool Dreawuse = true;
        public WallPoint(Vector3 v3, bool dreawuse, string id, string vpid)
        {
            VetexP0 = vpid;
            Point = v3;
            Dreawuse = dreawuse;
            Pointid = id;
        }

        /// <summary>
        /// Same as the first constructor, plus the thickness of the next line.
        /// </summary>
        public WallPoint(Vector3 v3, bool dreawuse, string id, string vpid, float nextLineTickness)
        {
            VetexP0 = vpid;
            Point = v3;
            Dreawuse = dreawuse;
            Pointid = id;
            NextLineTickness = nextLineTickness;
        }
    }

    [System.Serializable]
    public class WallPointOut
    {
        public Vector3 Point;
        public string P0;
        public string ComponenetId;
        public VertexEnum VertexEnum;

        public WallPointOut(Vector3 point, string id)
        {
            // Rounds each coordinate to six decimals by formatting with F6 and parsing back, both
            // in the current culture, e.g. 1.23456789 becomes 1.234568. VertexEnum keeps its
            // default in this overload.
            Point = new Vector3(float.Parse(point.x.ToString("F6")), float.Parse(point.y.ToString("F6")), float.Parse(point.z.ToString("F6")));
            P0 = id;
        }
        public WallPointOut(Vector3 point, string id, string componenetid)
        {
            // This overload marks the point as a wall point.
            VertexEnum = VertexEnum.WallPoint;
            Point = new Vector3(float.Parse(point.x.ToString("F6")), float.Parse(point.y.ToString("F6")), float.Parse(point.z.ToString("F6")));
            ComponenetId = componenetid;
            P0 = id;
        }
        public WallPointOut(Vector3 point, string id, string componenetid, VertexEnum vertexEnum)
        {
            VertexEnum = vertexEnum;
            Point = new Vector3(float.Parse(point.x.ToString("F6")), float.Parse(point.y.ToString("F6")), float.Parse(point.z.ToString("F6")));
            ComponenetId = componenetid;
            P0 = id;
        }
        public WallPointOut()
        {
        }
    }

    [System.Serializable]
    public class PolygonVector3
    {
        public Vector3 Point;
        /// <summary>
        /// Poly2Tri polygon paired with the point.
        /// </summary>
        public Poly2Tri.Polygon Polygon;

        public PolygonVector3(Vector3 p0, Poly2Tri.Polygon polygon)
        {
            Point = p0;
            Polygon = polygon;
        }
    }

    [System.Serializable]
    public class WallPointOutV2
    {
        public Vector2 Point;
        public string P0;

        public WallPointOutV2(Vector2 point, string id)
        {
            Point = point;
            P0 = id;
        }
    }

    [System.Serializable]
    public class ListTopPolygon
    {
        public bool Used;
        public Poly2Tri.Polygon Polygon;
        public ListTopPolygon(bool used, Poly2Tri.Polygon pol)
        {
            Used = used;
            Polygon = pol;
        }
    }
    [System.Serializable]
    public class CurveWallDependOn
    {
        /// <summary>
        /// Side flag stored together with the curved wall's point array.
        /// </summary>
        public bool insideOrOut;
        public Vector3[] CurveWallPointVector3s;
        public CurveWallDependOn(bool inside, Vector3[] cwpv)
        {
            insideOrOut = inside;
            CurveWallPointVector3s = cwpv;
        }
    }
    [System.Serializable]
    public class DrawPointCorssType
    {
        DrawPointType drawPointType;
        bool endPointOutOrIn = true;//true--out false--inside
        public DrawPointCorssType(bool outOrIn, DrawPointType dpointType)
        {
            endPointOutOrIn = outOrIn;
            drawPointType = dpointType;
        }
        /// <summary>
        /// The properties wrap the private fields so the side and the point type can be read and
        /// changed after construction.
        /// </summary>
        public bool EndPointOutOrIn { get => endPointOutOrIn; set => endPointOutOrIn = value; }
        public DrawPointType DrawPointType { get => drawPointType; set => drawPointType = value; }
    }
    [System.Serializable]
    public class CreateMeshData
    {
        public string name;
        public Vector3[] meshVertices;
        public MeshType meshType;
        /// <summary>
        /// Defaults to line drawing with a collider, matching the constructor's defaults.
        /// </summary>
        public DrawType drawtype = DrawType.Line;
        public bool addCollider = true;
        public CreateMeshData(string name, Vector3[] meshVertices,
            MeshType meshType, DrawType drawtype = DrawType.Line, bool addCollider = true)
        {
            this.name = name;
            this.meshVertices = meshVertices;
            this.meshType = meshType;
            this.drawtype = drawtype;
            this.addCollider = addCollider;
        }
    }

    //顶点少于三个点的墙
    [System.Serializable]
    public class LessPointWall
    {
        public Vertex vertex;
        public Vector3 drawDirection;
        public float nextWallThickness;
        public float preWallThickness;
        public LessPointWall()
        {

        }
        /// <summary>
        /// Sets only the next wall's thickness; preWallThickness stays zero.
        /// </summary>
        public LessPointWall(Vertex _vertex, float _thickness)
        {
            nextWallThickness = _thickness;
            vertex = _vertex;
        }
        public LessPointWall(Vertex _vertex)
        {
            vertex = _vertex;
        }
    }
    #region 自动保存的数据格式
    [System.Serializable]
    public class LocalHouseDataList
    {
        /// <summary>
        /// Entries of the save list, each holding a house as a JSON string.
        /// </summary>
        public List<LocalHouseData> houseJson;
    }
    [System.Serializable]
    public class LocalHouseData
    {
        public string createTime;
        public string createType;
        public string houseid;
        public string houseJson;
    }
    #endregion
    #region 读取本地存档时的数据
    [System.Serializable]
    public class LocalHouseDataForUI
    {
        private string createTime;
        private string createtype;
        private string houseJson;
        private string houseId;
        private int dataIndex;

        public LocalHouseDataForUI() { }
        public LocalHouseDataForUI(string _createTime, string _createtype, int _dataIndex, string _houseJson, string houseid)
        {
            // createTime must match yyyyMMddHHmmss exactly; DateTime.ParseExact throws
            // FormatException otherwise.
            var time = System.DateTime.ParseExact(_createTime, "yyyyMMddHHmmss", null);

            // Shown as month-day and hour:minute, without leading zeros on the month, day or hour.
            createTime = time.ToString("M-d H:mm");
            // "auto" is shown as 自动 (automatic); any other value is shown as 手动 (manual).
            createtype = _createtype == "auto" ? "自动" : "手动";
            dataIndex = _dataIndex;
            houseJson = _houseJson;
            houseId = houseid;
        }
        /// <summary>
        /// Read-only views of values fixed by the constructor.
        /// </summary>
        public string CreateTime { get => createTime; }
        public string Createtype { get => createtype; }
        public int DataIndex { get => dataIndex; }
        public string HouseJson { get => houseJson; }
        public string HouseId { get => houseId; }
    }
    #endregion

}

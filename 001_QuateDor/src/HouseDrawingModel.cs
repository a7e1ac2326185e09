/*
 * Holds shared drawing state and settings in one singleton: static defaults for wall thickness,
 * colours, render rectangles and resolution, plus per-instance state such as the current wall's
 * start and end points, pending vertex edits and room point lists. Commands such as
 * EndCurrentWallCommand write StartPos and EndPos through setters that round every axis to three
 * decimals before events are raised. SetModifyData and ClearModifyData change the vertex-edit id,
 * position and flag together, so IsNeedModifyVertex stays consistent with them. Reset restores
 * only the wall thickness.
 */
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;
using Rect = UnityEngine.Rect;
using System;

/// <summary>
/// 基本绘制配置
/// </summary>
public class HouseDrawingModel : Singleton<HouseDrawingModel>
{
    public static float Unit = 0.001f;
    /// <summary>
    /// 默认墙体厚度
    /// </summary>
    public static float DefaultWallThickness = 0.2f;

    /// <summary>
    /// Starts from DefaultWallThickness when the instance is created, and Reset copies the static
    /// default back in, so a later change to DefaultWallThickness reaches this field only at
    /// creation or on Reset.
    /// </summary>
    public float WallThickness = DefaultWallThickness;

    /// <summary>
    /// 绘制初始化从此点开始
    /// </summary>
    public static readonly Vector3 InitDrawPoint = new Vector3(0, 0, -3.5f);

    /// <summary>
    /// 2层模型X坐标偏移量
    /// </summary>
    public static float Component2WallOffset = 0.0024f;

    /// <summary>
    /// 是否右手绘制
    /// </summary>
    public static bool IsDrawWallRight = true;

    public static bool isDrawAfterFictitiousWall = false;

    /// <summary>
    /// 绘制的操作类型
    /// </summary>
    public DrawActionType drawActionType = default(DrawActionType);

	/// <summary>
	/// 验屏让位偏移量
	/// </summary>
	public static float iPhoneXOffset = 44f;

	/// <summary>
	/// 半墙厚
	/// </summary>
	public float HalfWallThickness
	{
		// Derived on each read from the current thickness; for example, the 0.2 default gives 0.1.
		get { return WallThickness * 0.5f; }
	}

    /// <summary>
    /// 是否是默认墙体宽度（有记忆墙体宽度功能）
    /// </summary>
    public bool IsDefaultWallThickness
    {
        // Uses a 0.001 tolerance rather than exact float equality, so 0.2004 still counts as the
        // default thickness while 0.202 does not.
        get { return Math.Abs(WallThickness - DefaultWallThickness) < 0.001f; }
    }

    /// <summary>
    /// 条件判断自动化绘制范围
    /// </summary>
    public static float WallAutomaticCorrectionRange = 0.12f;

    /// <summary>
    /// 迭代后的墙体自动辅正开始点
    /// </summary>
    public Vector3 StartPosBeforeModify = Vector3.zero;

    /// <summary>
    /// PC工程默认房屋信息，iPad工程通过iPad引擎应用传入
    /// </summary>
    public static houseInfoClass housedetail;

	//  <summary>
	//  透明模式下的3D背景颜色
	//  </summary>
	public static Color Camera3DBackGroundColor = new Color32(255, 255, 255, 230);

	//  <summary>
	//  透明模式下的2D手绘背景颜色
	//  </summary>
	public static Color CameraHandPaintedGroundColor = new Color32(220, 220, 220, 230);
	
	//  <summary>
	//  3D模式下的网格颜色
	//  </summary>
	public static Color Mode3DGridColor = new Color32(255, 255, 255, 120);

	//  <summary>
	//  2D模式下的网格颜色
	//  </summary>
	public static Color Mode2DGridColor = new Color32(245, 245, 245, 45);

	//  <summary>
	//  环境光的正常化颜色设定
	//  </summary>
	public static Color AmbientLightDefaultColor = new Color(0.4411765f, 0.4411765f, 0.4411765f);

	//  <summary>
	//  平行光的正常颜色设定
	//  </summary>
	public static Color DirectionLightDefaultColor = new Color32(215, 215, 215, 255);

	//  <summary>
	//  防止摄像机旋转看到背景颜色的透明度
	//  </summary>
	public static Color cameraTransparentColor = new Color32(255, 255, 255, 255);


    /// <summary>
    /// 版本号
    /// </summary>
    public static string VersionNumber = "v2.1.3";

    public static Rect DrawingFrameRect
    {
        get
        {
            // Rect is a struct and a new one is built on each read, so a caller can change the
            // returned value without affecting later reads.
            var rect = new Rect(Vector2.zero, new Vector2(2560, 2560));
            return rect;
        }
    }

    public static Rect HandPaintedCameraRect
    {
        get
        {
            var rect = new Rect(Vector2.zero, new Vector2(2000, 3556));
            return rect;
        }
    }

    public static Rect DrawingFrameRectScreenShot
    {
        get
        {
            var rect = new Rect(Vector2.zero, new Vector2(2560, 1440));
            return rect;
        }
    }

	/// <summary>
	/// 开发分辨率
	/// </summary>
	public static Vector3 DevelopingResolution
	{
		get
		{
            // Although the property is typed Vector3, a Vector2 is returned and widened with z =
            // 0; the smaller number goes in x and the larger in y, for example 1536 and 2048 on
            // iPad, otherwise 750 and 1334.
            if (global::Init.IsRunInIpad)
            {
				var developingResolutionWidth = 2048f;
                var developingResolutionHeight = 1536f;
                return new Vector2(developingResolutionHeight,developingResolutionWidth);
			} else {
                var developingResolutionWidth = 1334f;
                var developingResolutionHeight = 750f;
                return new Vector2(developingResolutionHeight, developingResolutionWidth);
            }
		}
	}

    /// <summary>
    /// 获取的房屋工程名字
    /// </summary>
    public static string GetHousePorjectName
    {
        get
        {
            if (housedetail != null) {
                return housedetail.community + "-" + housedetail.floor;
            } else {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 读取适配最大的分辨率
    /// </summary>
    public static Vector2 FitResolution
    {
        get
        {
            // Scales each development side by the screen's aspect ratio; for example, off iPad on
            // a 1080x1920 screen, height = 1920*750/1080 ≈ 1333.3 and width = 1080*1334/1920 ≈
            // 750.4.
            var height = Screen.height * HouseDrawingModel.DevelopingResolution.x / Screen.width;
            var width = Screen.width * HouseDrawingModel.DevelopingResolution.y / Screen.height;
            return new Vector2(width, height);
        }
    }

    /// <summary>
    /// 判断是否是iPhoneX系列
    /// </summary>
    public static bool IsiPhoneX
    {
        get
        {
            // Requires an exact match on both pixel dimensions in this width-height order, so the
            // same size with width and height swapped returns false.
            return Screen.width == 1125 && Screen.height == 2436;
        }
    }


    /// <summary>
    /// 是否需要迭代墙体
    /// </summary>
    public bool IsNeedAdjust = true;
    /// <summary>
    /// 墙体迭代备份开始点
    /// </summary>
    public Vector3 OriginalStartPos;
   
    /// <summary>
    /// 开始点
    /// </summary>
    private Vector3 _startPos;

    public Vector3 StartPos
    {
        set
        {
            _startPos = value;
            // Each axis is rounded to three decimals on write, so 1.23456 is stored as 1.235; the
            // rounding is done on a copy because a Vector3 property cannot be changed one
            // component at a time.
            _startPos.x = (float)Math.Round(_startPos.x, 3);
            _startPos.y = (float)Math.Round(_startPos.y, 3);
            _startPos.z = (float)Math.Round(_startPos.z, 3);
        }
        
        get { return _startPos; }
    }

    /// <summary>
    /// 结束点
    /// </summary>
    private Vector3 _endPos;
    public Vector3 EndPos
    {
        set
        {
            // Uses the same three-decimal rounding as StartPos, so both ends of a wall are stored
            // to 0.001 precision.
            _endPos = value;
            _endPos.x = (float)Math.Round(_endPos.x, 3);
            _endPos.y = (float)Math.Round(_endPos.y, 3);
            _endPos.z = (float)Math.Round(_endPos.z, 3);
        }

        get { return _endPos; }
    }

    public List<Vector3[]> NewWallVertices { get; set; }

    /// <summary>
    /// 是否有墙体顶点修改
    /// </summary>
    private bool isNeedModifyVertex = false;

    /// <summary>
    /// 墙体顶点数据有变动
    /// </summary>
    public bool IsNeedModifyVertex { get { return isNeedModifyVertex; } }
    /// <summary>
    /// 修改的顶点id
    /// </summary>
    public string modifyVertexId = string.Empty;
    /// <summary>
    /// 修改的顶点坐标
    /// </summary>
    public Vector3 modifyVertexVector3 = Vector3.zero;

    /// <summary>
    /// 顶点链接的墙体方向
    /// </summary>
    public Vector3 lastWallDir = Vector3.right;

    /// <summary>
    /// Sets the id, the position and the flag together; the private flag is changed only here and
    /// in ClearModifyData, and can be read through IsNeedModifyVertex.
    /// </summary>
    public void SetModifyData(string id, Vector3 vector3)
    {
        modifyVertexId = id;
        modifyVertexVector3 = vector3;
        isNeedModifyVertex = true;
    }

    public void ClearModifyData()
    {
        // Puts back an empty id and a zero vector, so IsNeedModifyVertex is the check that tells
        // whether edit data is pending, not the id or the vector.
        modifyVertexId = string.Empty;
        modifyVertexVector3 = Vector3.zero;
        isNeedModifyVertex = false;
    }

    /// <summary>
    /// 外墙房间所有点数据
    /// </summary>
    public List<Vector3[]> RoomOutWallPoints;
    /// <summary>
    /// 内墙房间所有点数据
    /// </summary>
    public List<Vector3[]> RoomInWallPoints;

    /// <summary>
    /// 单面墙数据
    /// </summary>
    public List<Vector3[]> OutSingleWallPoints;
    /// <summary>
    /// 单面墙数据
    /// </summary>
    public List<Vector3[]> InSingleWallPoints;


    public bool IsNeedAdjustDrawEnd;

    /// <summary>
    /// 自动绘制墙体类型
    /// </summary>
    public AutoDrawActionType autoDrawActionType = AutoDrawActionType.LinkPoint;

    private Vector3 adjustActionStartPos;
    public Vector3 AdjustActionStartPos
    {
        set { adjustActionStartPos = value; }
        get { return adjustActionStartPos; }
    }

    private Vector3 adjustActionEndPos;
    public Vector3 AdjustActionEndPos
    {
        set { adjustActionEndPos = value; }
        get { return adjustActionEndPos; }
    }
    /// <summary>
    /// 是否需要重新建模
    /// </summary>
    public bool RebuildRoom;



    /// <summary>
    /// 被删除的顶点
    /// </summary>
    public Vertex delateVertex;

    /// <summary>
    /// 选择的墙体Id
    /// </summary>
    public string SelectWallId;

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Only the thickness is restored; points, vertex-edit data, point lists and flags keep
        // their values.
        WallThickness = DefaultWallThickness;
    }
}

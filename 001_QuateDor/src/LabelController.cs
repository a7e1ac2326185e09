/*
 * Controls one label annotation on the 2D plan: an icon point and a text point joined by a line.
 * The constructor takes a LineRenderer from the shared pool, and Update3D creates a pooled prefab
 * with "Text" and "Icon" children the first time it is needed. RefreshRenderer copies the model's
 * two positions onto the line, and CalculateSelectArea builds a four-corner box around them. While
 * the label is selected, it listens to the shared input's down, drag and up events: a press that
 * hits a collider clones the model, dragging moves the hit child and writes its position back, and
 * release rebuilds the box and adds an undo entry. During placement, Draw2D makes a temporary UI
 * label follow the cursor, and AlignAvailable then fixes the positions and destroys that UI label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Models.Interface;

public class LabelController : IController, IAlign, ISelect, ICreate3D, IEdit, IDraw2D {

	//选择, 创建线框的变量.
    private GameObject dragObj;
    private LineRenderer line;
	/// <summary>
	/// Written by the raycast in DownCheck.
	/// </summary>
	private RaycastHit hit;
    private Label label;
    /// <summary>
    /// Clone of the model taken before a drag or a text edit; it is the prior state handed to
    /// LabelModifyCommand and is null again once that command is built.
    /// </summary>
    private Label cacheLabel;
	/// <summary>
	/// Starts empty and stays empty until CalculateSelectArea runs with both a model and a prefab
	/// present.
	/// </summary>
	private Vector3[] selectArea = new Vector3[0];

	//绘制
    private RectTransform dragingLabel;
    private GameObject prefab;
    /// <summary>
    /// Shown in the prefab's text whenever the label content is null or empty.
    /// </summary>
    private string placehold = "这里输入说明文本";
    /// <summary>
    /// Fixed world y assigned to every position set by Move and HandlerDrag.
    /// </summary>
    private float yOffset = 0.1f;

    public LabelController() {
        // The pooled line gets a thin width and the component material, and is parented under the
        // 2D component root without keeping its world position.
        line = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        line.startWidth = line.endWidth = 0.02f;
        line.loop = false;
        line.gameObject.layer = LayerMask.NameToLayer("Default");
        line.transform.SetParent(HouseComponentManager.houseComponent2D,false);
        line.material = Singleton<ResourcesHelper>.Instance.ComponentMat();
        line.enabled = true;
        if (line) {
            // Two points: index 0 is the icon end and index 1 the text end, as RefreshRenderer
            // writes them; both start at the origin.
            line.positionCount = 2;
            line.SetPositions(new Vector3[2]);
        }
    }

    #region Ihousecomponent
    public string Id {
        get {
            if (label != null) {
                return label.Id;
            }
            return String.Empty;
        }
        set {
            if (label != null) {
                label.Id = value;
            }
        }
    }

    public HouseComponent Model {
        get {
            return label;
        }
        set {
            // Values that are not a Label are ignored, so the current model and its visuals stay
            // as they are.
            Label newLabel = value as Label;
            if (newLabel != null) {
                label = newLabel;
                RefreshData();
            }
        }
    }

    /// <summary>
    /// Order matters: Update3D creates the prefab if it is missing, and both CalculateSelectArea
    /// and RefreshRenderer do nothing until a prefab exists.
    /// </summary>
    public void RefreshData() {
        Update3D(true);
        CalculateSelectArea();
        RefreshRenderer();
    }

    public void Release() {
        if (label != null) {
            label = null;
        }
        if (prefab) {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(prefab);
            prefab = null;
        }
        // The line goes back to the pool and the field is cleared, so the controller cannot draw
        // again after Release.
        if (line.gameObject) {
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(line.gameObject);
            line = null;
        }
    }

    #endregion

    #region IAlign
    public string AlignId { get; set; }

    public float AlignLimit { get; set; }

    public bool IsAlign { get; set; }

    public bool IsAvailable() {
        return true;
    }

    public void AlignCheck(Vector3 worldPosition) {
    }

    public void Align(string alignId) {
    }

    public void AlignMove(Vector3 worldPosition) {
    }

    /// <summary>
    /// Ends a placement: SetPosition derives both points from movePosition, RefreshData builds the
    /// visuals, and the floating UI label is destroyed, so Draw2D must have run at least once
    /// before this call.
    /// </summary>
    public void AlignAvailable() {
        SetPosition();
        RefreshData();
        UnityEngine.Object.Destroy(dragingLabel.gameObject);
    }

    public void DeAlign() {
    }

    public void DrawAlignLine() {
    }

    /// <summary>
    /// The icon goes at movePosition and the text one unit along world +Z; e.g. movePosition (2,
    /// 0.1, 3) puts the text at (2, 0.1, 4).
    /// </summary>
    private void SetPosition() {
        Ray ray = new Ray(label.movePosition,Vector3.forward);
        label.labelPosition = ray.GetPoint(1f);
        label.iconPosition = label.movePosition;
        CalculateSelectArea();
    }

    #endregion

    #region  移动
    /// <summary>
    /// Only movePosition changes here; RefreshRenderer reads iconPosition and labelPosition, so the
    /// line keeps its endpoints until SetPosition copies from movePosition.
    /// </summary>
    public void Move(Vector3 worldPosition) {
        worldPosition.y = yOffset;
        if (label != null) {
            label.movePosition = worldPosition;
        }
        RefreshRenderer();
    }

    #endregion

    #region 选择
    public bool IsSelected { get; set; }

    public Vector3[] SelectArea {
        get { return selectArea; }
    }

    public float[] SelectParamsValue { get; set; }

    /// <summary>
    /// Select and DeSelect must be called in pairs, because calling Select twice subscribes each
    /// handler twice.
    /// </summary>
    public void Select() {
        IsSelected = true;
        MonoSingleton<MYInput>.Instance.down += DownCheck ;
        MonoSingleton<MYInput>.Instance.drag += HandlerDrag;
        MonoSingleton<MYInput>.Instance.up += UpCheck;
        SetLineRenderer(true);
    }

    public void DeSelect() {
        IsSelected = false;
        dragObj = null;
        MonoSingleton<MYInput>.Instance.down -= DownCheck;
        MonoSingleton<MYInput>.Instance.drag -= HandlerDrag;
        MonoSingleton<MYInput>.Instance.up -= UpCheck;
        SetLineRenderer(false);
    }

    public void SetLineRenderer(bool select) {
        if (line != null) {
            if (select) {
                line.material = Singleton<ResourcesHelper>.Instance.SelectMat();
            } else {
                line.material = Singleton<ResourcesHelper>.Instance.ComponentMat();
            }
        }
    }

    private void DownCheck() {
        // Only a fresh left-button press starts a drag; a miss clears both the dragged object and
        // the snapshot, so the next release records nothing.
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenPointToRay(Input.mousePosition);
            // Any collider within 100 units counts; the clone taken here is the state before the
            // drag and is handed to the command on release.
            if (Physics.Raycast(ray, out hit, 100f)) {
                dragObj = hit.collider.gameObject;
                cacheLabel = (Label)label.Clone();
            } else {
                dragObj = null;
                cacheLabel = null;
            }
        }
    }

    private void HandlerDrag() {
        if (dragObj != null) {
            // The cursor is mapped through the 2D camera and flattened to yOffset before the hit
            // object is moved.
            Vector3 newPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
            newPosition.y = yOffset;
            dragObj.transform.position = newPosition;
            // Children are told apart by name: "Text" updates labelPosition, "Icon" updates
            // iconPosition, and any other hit object moves without changing the model.
            if (dragObj.name == "Text") {
                label.labelPosition = dragObj.transform.position;
            } else if (dragObj.name == "Icon") {
                label.iconPosition = dragObj.transform.position;
            }
            RefreshRenderer();
        }
    }

    private void UpCheck() {
        // A snapshot exists only after a press that hit something, so clicks on empty space add no
        // undo entry.
        if (cacheLabel != null) {
            CalculateSelectArea();
            LabelModifyCommand cmd = new LabelModifyCommand(Model as Label);
            cmd.PassValue(cacheLabel);
            Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
            cacheLabel = null;
        }
    }
    #endregion

    #region 3D创建
    public void Update3D(bool active) {
        if (label == null)
            return;
        if (!prefab) {
            Create3D();
        }
        // Takes the first Text component under the prefab, inactive ones included.
        Text lb = prefab.GetComponentsInChildren<Text>(true)[0];
        if (string.IsNullOrEmpty(label.content)) {
            lb.text = placehold;
        } else {
            lb.text = label.content;
        }
        // The prefab needs direct children named "Text" and "Icon"; Find returns null for a
        // missing child, and this assignment then throws.
        prefab.transform.Find("Text").position = label.labelPosition;
        prefab.transform.Find("Icon").position = label.iconPosition;
        // The connector line is shown or hidden together with the prefab.
        line.enabled = active;
        prefab.SetActive(active);
    }

    public GameObject Create3D() {
        if (label != null) {
            // The pooled object is chosen by the label's type and turned 90 degrees about X, so
            // content built in its local XY plane lies in the world XZ plane.
            prefab = Singleton<ResourcesHelper>.Instance.CreateObj(label.Type);
            prefab.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            // The prefab is already set at this point, so Update3D fills the text and positions
            // instead of calling Create3D again.
            Update3D(true);
        }
        return prefab;
    }

    public void Destroy3D() {
        prefab.gameObject.SetActive(false);
    }

    #endregion
    #region 内容编辑
    public bool IsEditing { get; set; }

    public string[] EditParams { get; private set; }

    public int[] EditParamsValue { get; set; }

    public void EnterEdit() {
        IsEditing = true;
        // The callback receives the text returned by the input UI; unchanged text does nothing,
        // otherwise a clone taken before the change becomes the prior state for the modify
        // command.
        LabelInputUI.Instance.Dispaly(label.content, (string str) =>
        {
            if (label.content != str) {
                cacheLabel = (Label)label.Clone();
                label.content = str;
                Update3D(true);
                LabelModifyCommand cmd = new LabelModifyCommand(Model as Label);
                cmd.PassValue(cacheLabel);
                Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());
                cacheLabel = null;
            }
        });
    }

    public bool ApplyEdit(int[] paramsValue) {
        return true;
    }

    public void ExitEdit() {
        IsEditing = false;
        // Turns selection back on globally when editing ends.
        SelectHelper.CanSelect = true;
    }
    #endregion

    #region 2D绘制
    public void Draw2D() {
        // The first call creates the floating UI label; later calls move it to the cursor, shifted
        // by the alignment offset and mapped through the 2D camera.
        if (dragingLabel) {
            UIManager.Instance.WorldPointToLocalPointInRectangle(dragingLabel, Singleton<HouseDriver>.Instance.CMgr.Camera2D,
                Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition + Global3D.AlignOffset));
        } else {
            CreateDragingLabel();
        }
    }

    private void CreateDragingLabel() {
        dragingLabel = Singleton<ResourcesHelper>.Instance.DragingLabel().transform as RectTransform;
        // Placed under the parent of UIManager.Instance.Points and moved last among its siblings,
        // so it draws above them.
        dragingLabel.SetParent(UIManager.Instance.Points.parent, false);
        dragingLabel.SetAsLastSibling();
    }
    #endregion
    public void RefreshRenderer() {
        // Before a prefab exists, the line keeps its previous endpoints.
        if (prefab) {
            line.SetPosition(0, label.iconPosition);
            line.SetPosition(1, label.labelPosition);
        }
    }

    private void CalculateSelectArea() {
        if (label != null && prefab)
        {
            // The segment from icon to text is extended by 0.2 at each end and given the wall
            // thickness as its width; e.g. icon (0,0,0) and text (0,0,1) give a box from z -0.2 to
            // z 1.2. If the two points coincide, the direction is zero and both ends stay on that
            // point.
            Vector3 direction = (label.labelPosition - label.iconPosition).normalized;
            Vector3 fromPoint = label.iconPosition - direction*0.2f;
            Vector3 endPoint = label.labelPosition + direction*0.2f;
            selectArea = MeshHelper.GenVertices(fromPoint,endPoint,Singleton<HouseDrawingModel>.Instance.WallThickness);
        }
    }

    public void OnDrawGizmos() {
	    // The initial empty array draws nothing; a box is drawn only once it has four corners.
	    if (selectArea != null && selectArea.Length == 4) {
	        Gizmos.DrawLine(SelectArea[0], SelectArea[1]);
	        Gizmos.DrawLine(SelectArea[1], SelectArea[2]);
	        Gizmos.DrawLine(SelectArea[2], SelectArea[3]);
	        Gizmos.DrawLine(SelectArea[3], SelectArea[0]);
	    }
	}
}

/*
 * Controls one suspended ceiling in the house editor: it binds the Furniture data in
 * boundComponent to a SuspendedCeilingView, finds the room holding it and shows its name as a
 * label. Selecting it shows its gaps to the walls (margins) when it sits in a room. A 2D drag runs
 * BeginDrag2D, then Draging2D once per frame, then EndDrag2D. The drag grows or shrinks one side,
 * chosen by where the mouse went down, and snaps that side to a wall once the gap drops to
 * adsorbdistance. oldBound and beginDragPosition are saved when a drag or FastMargin starts and
 * later feed an undo command. If the result is no longer inside a room, that command is undone at
 * once.
 */
using System;
using VelnerexRuntime;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using UnityEngine;
using QuateDor.ZHouse.Data;
using UnityEngine.Rendering;
using DG.Tweening;
using UIControl;
using QuateDor.ZHouse;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelnerexRuntime {
    /// <summary>
    /// Controller for a suspended ceiling; the Furniture data lives in boundComponent and the
    /// drawing in the SuspendedCeilingView made by InitView.
    /// </summary>
    public class SuspendedCeilingController : PillarBaseController, QuateDor.ZHouse.IDrawIcon, QuateDor.ZHouse.IFurniture, QuateDor.ZHouse.Models.Interface.IUpdate3D, QuateDor.ZHouse.Models.Interface.ILabel {
        /// <summary>
        /// 位移速度
        /// </summary>
        private float moveSpeed = 15f;
        private bool canDrag3D = false;
        public bool is3DCamera = false;
        private Vector3 offsetMove = Vector3.zero;
        /// <summary>
        /// Side of the ceiling grabbed at mouse-down; nullpoint means the press was in the middle
        /// or in a corner zone, so no side resizes.
        /// </summary>
        private enum SlideDir {
            right,
            left,
            top,
            down,
            nullpoint
        };
        SlideDir mouse_move_dir = SlideDir.nullpoint;
        /// <summary>
        /// Set once per drag by ObjDir in BeginDrag2D; picks which side Draging2D resizes and which
        /// side Furnituremargin may snap.
        /// </summary>
        SlideDir mouse_down_dir = SlideDir.nullpoint;
        /// <summary>
        /// Scales the per-frame mouse axis value into world units, e.g. a Mouse Y reading of 2
        /// changes the size by 0.4.
        /// </summary>
        private float speed = 0.2f;
        public SuspendedCeilingController() {
        }
        /// <summary>
        /// Builds the view only on the first call; later calls keep the existing view.
        /// </summary>
        public override void InitView() {

            if (boundComponentView == null) {
                boundComponentView = new SuspendedCeilingView(boundComponent as Furniture);
            }
        }

        /// <summary>
        /// Reads the view's prefab, so InitView must have run first.
        /// </summary>
        public Transform Prefab() {
            return SuspendedCeilingView.prefab.transform;
        }

        /// <summary>
        /// 对应房间
        /// </summary>
        private RoomController roomCtrl = null;
        /// <summary>
        /// Cast of the base view; null if the bound view is of another type.
        /// </summary>
        protected SuspendedCeilingView SuspendedCeilingView {
            get { return boundComponentView as SuspendedCeilingView; }
        }

        /// <summary>
        /// Finds the first room whose PointInRoom contains the ceiling centre, caches it and
        /// returns it; if no room matches it returns null and searches again on the next read. A
        /// cached room is returned without a new search until the setter or IsAvailableFurniture
        /// replaces it.
        /// </summary>
        public RoomController RoomCtrl {
            get {
                if (roomCtrl == null) {
                    RoomManager rCtrlMgr = Singleton<HouseDriver>.Instance.RMgr;
                    foreach (var item in rCtrlMgr.Controllers) {
                        RoomController RCtrl = item.Value as RoomController; if (RCtrl == null) continue;
                        if (RCtrl.PointInRoom(boundComponent.Center)) {
                            roomCtrl = RCtrl;
                            break;
                        }
                    }
                }

                return roomCtrl;
            }
            set {
                roomCtrl = value;
            }
        }

        /// <summary>
        /// Asks every OverFurnitureController among the house components to recompute its hit point
        /// height; other controller types are skipped.
        /// </summary>
        private void UpdateOverHit() {
            HouseComponentManager furnitureMgr = Singleton<HouseDriver>.Instance.HMgr;
            foreach (var item in furnitureMgr.Controllers) {
                OverFurnitureController fCtrl = item.Value as OverFurnitureController;
                if (fCtrl == null) continue;
                fCtrl.UpdateHitPointY();
            }
        }

        public void ShowOutBox(bool active) {

            SuspendedCeilingView.ShowOutBox(active);
        }
        /// <summary>
        /// Switches the base view's 3D state, then refreshes so the drawing matches it.
        /// </summary>
        public void Update3D(bool active) {
            boundComponentView.Update3D(active);
            SuspendedCeilingView.Refresh();
        }

        /// <summary>
        /// Asks ComponentAlignHelper.FurnitureInRoom for the id of the room that holds the ceiling.
        /// On a non-empty id it stores AlignId and the matching room controller and returns true;
        /// on null or empty it returns false and leaves both unchanged. Select, the drag methods
        /// and FastMargin use it to decide whether margins show and whether a change is undone.
        /// </summary>
        public bool IsAvailableFurniture() {
            bool result = false;
            string alignId = ComponentAlignHelper.FurnitureInRoom(boundComponent);
            if (!string.IsNullOrEmpty(alignId)) {
                AlignId = alignId;
                roomCtrl = Singleton<HouseDriver>.Instance.RMgr.Controllers[alignId] as RoomController;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Like IsAvailableFurniture, but uses AlignInRoom and only sets AlignId, leaving the
        /// cached room untouched.
        /// </summary>
        public override bool IsAvailable() {
            bool result = false;
            string alignId = ComponentAlignHelper.AlignInRoom(boundComponent);
            if (!string.IsNullOrEmpty(alignId)) {
                AlignId = alignId;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Empty override, so no alignment check runs while this component is dragged.
        /// </summary>
        public override void AlignCheck(Vector3 worldPosition) { }
        public override void AlignAvailable() {
            SelectShow(false);
        }


        /// <summary>
        /// Snapshots EditParamsValue into oldValue before the numeric keypad opens; ApplyEdit reads
        /// oldValue, so this method must run first. The keypad also gets whether the ceiling is in
        /// a room.
        /// </summary>
        public override void EnterEdit() {
            IsEditing = true;
            oldValue = EditParamsValue;
            NumkeyUI.Instance.Display(this, 0, IsAvailableFurniture());
            EventDispatcher.Trigger<bool>("DELETE_COMPONENT", false);
            ShowBound(true);
            ShowMargin(false);
        }
        private int[] oldValue;
        /// <summary>
        /// Returns true as soon as one of the first oldValue.Length entries differs from value,
        /// e.g. old {10,10,10,10,280} and new {10,12,10,10,280} stop at index 1 and return true. It
        /// compares only and changes nothing; value must be at least as long as oldValue.
        /// </summary>
        public override bool ApplyEdit(int[] value) {
            int count = 0;
            Debug.Log(oldValue.Length);
            for (int i = 0; i < oldValue.Length; i++) {
                if (oldValue[i] != value[i]) {
                    count++;
                    break;
                }
            }

            return (count != 0);
        }
        /// <summary>
        /// Does nothing unless an edit is open, so a second call is harmless; it closes the keypad
        /// and lets selection work again.
        /// </summary>
        public override void ExitEdit() {
            if (IsEditing) {
                NumkeyUI.Instance.Close();
                IsEditing = false;
                SelectHelper.CanSelect = true;
            }
        }
        public void EditSave() {
            SuspendedCeilingView.Draw2D();
        }
        /// <summary>
        /// Labels for the keypad; its length is the length the EditParamsValue setter requires.
        /// </summary>
        public override string[] EditParams {
            get { return Config3D.Suspended_Ceiling_PARAMS; }
        }
        /// <summary>
        /// Builds a new array on every read, in order up, right, down and left child sizes, then
        /// the absolute height from Size.y, each rounded with Round2Int. Because the array is
        /// fresh, the oldValue snapshot does not follow later changes.
        /// </summary>
        public override int[] EditParamsValue {
            get {
                return new int[]{
          (boundComponent as Furniture).ChildSizeUP.Round2Int(),
          (boundComponent as Furniture).ChildSizeRight.Round2Int(),
          (boundComponent as Furniture).ChildSizeDown.Round2Int(),
          (boundComponent as Furniture).ChildSizeLeft.Round2Int(),
          BoundComponent.Size.y.Abs().Round2Int()
          };
            }
            // Logs and returns when the length differs from EditParams; otherwise hands the array
            // to ApplyEdit, which only compares it with oldValue.
            set {
                if (value.Length != EditParams.Length) {
                    Debug.Log("参数不匹配");
                    return;
                }
                ApplyEdit(value);
            }
        }
        /// <summary>
        /// Width is the z size and length (below) the x size; both go through SetScaleOffset.
        /// </summary>
        public override void OffsetWidth(float offset) {
            SetScaleOffset(new Vector3(0, 0, offset));
        }

        public override void OffsetLength(float offset) {
            SetScaleOffset(new Vector3(offset, 0, 0));
        }
        /// <summary>
        /// Flips each offset to match the sign of the size, so it always grows the magnitude:
        /// Size.x -3 with offset 0.5 becomes -3.5. When the first two margins exist, the centre
        /// moves half the z change against margins[0] and half the x change against margins[1].
        /// Only one edge moves: a z offset of 0.4 shifts the centre by 0.2. Bounds are recomputed
        /// before margins, and the view refreshes last so it draws the new values.
        /// </summary>
        public override void SetScaleOffset(UnityEngine.Vector3 scaleOffset) {
            int scaleX = (boundComponent.Size.x > 0) ? 1 : -1;
            int scaleY = (boundComponent.Size.y > 0) ? 1 : -1;
            int scaleZ = (boundComponent.Size.z > 0) ? 1 : -1;
            scaleOffset = new Vector3(scaleOffset.x * scaleX, scaleOffset.y * scaleY, scaleOffset.z * scaleZ);

            if (marginCtrl.margins[0] != null && marginCtrl.margins[1] != null) {
                Vector3 center = -(marginCtrl.margins[0].direction * scaleOffset.z.Abs() + marginCtrl.margins[1].direction * scaleOffset.x.Abs());
                boundComponent.Center += center * 0.5f;
            }
            boundComponent.Size += scaleOffset;
            boundComponent.CenterOffset();
            boundComponent.CalculateBounds();
            CalculateMargin();
            boundComponentView.Refresh();
        }

        /// <summary>
        /// Margins show only when the ceiling is in a room. The 2D camera is marked unControllable
        /// while selected; DeSelect clears it.
        /// </summary>
        public override void Select() {
            if (IsAvailableFurniture()) { ShowMargin(true); } else { ShowMargin(false); }
            EventDispatcher.Trigger<bool>("SuspendedHandle", true);
            base.SelectFurniture();
            is3DCamera = false;
            Camera2DCtrl.unControllable = true;
            EventDispatcher.Trigger<bool>("DELETE_COMPONENT", true);
        }
        /// <summary>
        /// Undoes what Select turned on, then hides the prefab's "Property" child when a prefab
        /// exists.
        /// </summary>
        public override void DeSelect() {
            base.DeSelect();
            ShowBound(false);
            SelectShow(false);
            Camera2DCtrl.unControllable = false;
            EventDispatcher.Trigger<bool>("DELETE_COMPONENT", false);
            EventDispatcher.Trigger<bool>("SuspendedHandle", false);
            if (SuspendedCeilingView.prefab != null) {
                SuspendedCeilingView.prefab.transform.Find("Property").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// For a suspended ceiling it builds a flat rectangle at y 0 from centre, axis and size;
        /// dir is the axis turned a quarter turn in the xz plane. Example: axis (1,0,0), size x 4
        /// and z 2, centre at the origin give (-2,0,1), (2,0,1), (2,0,-1), (-2,0,-1). Other types
        /// return their bounds, a missing component an empty array, and the setter ignores its
        /// value.
        /// </summary>
        public override Vector3[] SelectArea {
            get {
                if (boundComponent != null) {
                    if (boundComponent.Type == ComponentEnum.FURNITURE_SUSPENDED_CEILING) {
                        Vector3[] v3 = new Vector3[4];
                        Vector3 center = boundComponent.Center;
                        center.y = 0;
                        Vector3 dir = new Vector3(-boundComponent.Axis.z, 0, boundComponent.Axis.x);
                        Vector3 dirVector = boundComponent.Axis * boundComponent.Size.x.Abs() * 0.5f;
                        Vector3 dirVectorY = dir * boundComponent.Size.z.Abs() * 0.5f;
                        v3[0] = center - dirVector + dirVectorY;
                        v3[1] = center + dirVector + dirVectorY;
                        v3[2] = center + dirVector - dirVectorY;
                        v3[3] = center - dirVector - dirVectorY;
                        return v3;
                    } else {
                        return boundComponent.bounds;
                    }
                } else { return new Vector3[0]; }
            }
            set {
            }
        }

        /// <summary>
        /// Scans the ceiling controllers for names containing the fixed prefix, strips it, parses
        /// the rest as an int and names this ceiling with the prefix plus the largest number plus
        /// one. With numbers 1 and 3 it picks 4; with none it picks 1. int.Parse throws
        /// FormatException when the remainder is not a whole number.
        /// </summary>
        public void CreateCeilingName() {
            int maxCorners = 0;
            foreach (var item in Singleton<HouseDriver>.Instance.HMgr.Controllers) {
                SuspendedCeilingController c = item.Value as SuspendedCeilingController; if (c == null) continue;
                if ((c.boundComponent as Furniture).Name.Contains("吊顶")) {
                    int num = int.Parse((c.boundComponent as Furniture).Name.Replace("吊顶", string.Empty));
                    if (num > maxCorners) {
                        maxCorners = num;
                    }
                }
            }
            maxCorners++;
            (boundComponent as Furniture).Name = "吊顶" + maxCorners;
        }
        /// <summary>
        /// Names the ceiling first if it has none, then creates its label under Id on the UI layer
        /// at z -10 and gives it the room label colour.
        /// </summary>
        public void CreateLable() {
            if ((boundComponent as Furniture).Name == null) {
                CreateCeilingName();
            }
            label = LabelHelper.Create(Id, (boundComponent as Furniture).Name, false);
            label.gameObject.layer = LayerMask.NameToLayer("UI");
            label.fontSize = 27;
            label.gameObject.GetComponent<RectTransform>().position = new Vector3(label.gameObject.GetComponent<RectTransform>().position.x, label.gameObject.GetComponent<RectTransform>().position.y, -10);
            if (label) {
                label.color = Config3D.RoomLabelColor;
            }
        }
        /// <summary>
        /// Moves the label to the centre lowered by Config3D.RoomY, fixes its y at 0.2 and copies
        /// the current name; it uses the label field, so CreateLable must have run.
        /// </summary>
        public void UpdateLabel() {
            LabelHelper.Update(Id, boundComponent.Center - new Vector3(0, Config3D.RoomY), 0f);
            label.gameObject.transform.position = new Vector3(label.gameObject.transform.position.x, 0.2f, label.gameObject.transform.position.z);
            if (label) {
                label.text = (boundComponent as Furniture).Name;
            }
        }
        public void DestroyLabel() {
            LabelHelper.Destroy(Id);
        }
        public void ShowLabel(bool isShow) {
            LabelHelper.Show(Id, isShow);
        }
        /// <summary>
        /// Removes the label registered under Id before the base release runs.
        /// </summary>
        public override void Release() {
            DestroyLabel();
            base.Release();
        }
        /// <summary>
        /// All three drag callbacks return at once while the numeric keypad edit is open.
        /// </summary>
        public override bool CanDrag() {
            return !IsEditing;
        }
        /// <summary>
        /// Measures the mouse in world space relative to vec and compares its x and z offsets with
        /// half the x and z sizes less 0.5. Example: size x 4 and z 2 give limits 1.5 and 0.5;
        /// offset (1.8,0,0.2) is right, (0.5,0,0.7) is top, (1.8,0,0.7) is a corner and (0,0,0) the
        /// middle, and both of those return nullpoint.
        /// </summary>
        private SlideDir ObjDir(Vector3 vec) {
            SlideDir move_dir = SlideDir.nullpoint;
            Vector3 downPointPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition) - vec;
            float cellWidth = (boundComponent.Size.z / 2 - 0.5f);
            float cellHeight = (boundComponent.Size.x / 2 - 0.5f);
            if (Mathf.Abs(downPointPosition.x) > cellHeight && Mathf.Abs(downPointPosition.z) < cellWidth) {
                if (downPointPosition.x < 0) {
                    move_dir = SlideDir.left;
                } else {
                    move_dir = SlideDir.right;
                }
            }
            if (Mathf.Abs(downPointPosition.z) > cellWidth && Mathf.Abs(downPointPosition.x) < cellHeight) {
                if (downPointPosition.z > 0) {
                    move_dir = SlideDir.top;
                } else {
                    move_dir = SlideDir.down;
                }
            }
            return move_dir;
        }

        /// <summary>
        /// Returns the length of margin index-1, so 1 to 4 are top, left, down and right as used by
        /// Draging2D and FastMargin; any other index returns 0.
        /// </summary>
        public float GetMargin(int index) {
            if (index == 1) {
                return Vector3.Distance(marginCtrl.margins[0].from, marginCtrl.margins[0].to);
            } else if (index == 2) {
                return Vector3.Distance(marginCtrl.margins[1].from, marginCtrl.margins[1].to);
            } else if (index == 3) {
                return Vector3.Distance(marginCtrl.margins[2].from, marginCtrl.margins[2].to);
            } else if (index == 4) {
                return Vector3.Distance(marginCtrl.margins[3].from, marginCtrl.margins[3].to);
            } else {
                return 0;
            }
        }

        /// <summary>
        /// One snap permission per side, reset to true by BeginDrag2D. Furnituremargin clears a
        /// side's flag after snapping it; outward motion in a room sets it again and inward motion
        /// clears it.
        /// </summary>
        private bool topadsorb = true;
        private bool downadsorb = true;
        private bool leftadsorb = true;
        private bool rightadsorb = true;
        /// <summary>
        /// Gap at or below which a side snaps to the wall, and the gap kept when a resize step
        /// would overshoot it.
        /// </summary>
        private float adsorbdistance = 0.5f;
        private bool isDragOut2D = false;
        /// <summary>
        /// Centre when a drag or FastMargin starts; compared with the end centre to decide whether
        /// an undo command is recorded.
        /// </summary>
        private Vector3 beginDragPosition;
        private Vector3 endDragPosition;
        /// <summary>
        /// Clone taken before a change; the undo commands restore from it.
        /// </summary>
        private BoundComponent oldBound;
        private BoundComponent availableBound;
        private Vector3 downWorldPosition;
        private Vector3 DownPosition;
        private FurnitureRotateCommand command;
        private Text label;
        /// <summary>
        /// Must run before Draging2D: it saves the state the undo needs, the mouse world point and
        /// the grabbed side, and resets all snap flags.
        /// </summary>
        public override void BeginDrag2D() {
            if (!CanDrag()) return;
            EventDispatcher.Trigger<bool>("SuspendedHandle", false);
            isDragOut2D = false;
            oldBound = (BoundComponent)boundComponent.Clone();
            beginDragPosition = boundComponent.Center;
            ShowBound(false);
            ShowMargin(false);
            downWorldPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
            topadsorb = true;
            downadsorb = true;
            leftadsorb = true;
            rightadsorb = true;
            DownPosition = Input.mousePosition;
            mouse_down_dir = ObjDir(boundComponent.Center);
            SuspendedCeilingView.Draw2D();
        }
        /// <summary>
        /// Runs each frame and steps by the mouse axis reading times speed, not by the mouse
        /// position. Only the side in mouse_down_dir changes; with nullpoint nothing is resized,
        /// but margins, bounds, drawing and label are still updated.
        /// </summary>
        public override void Draging2D() {
            if (!CanDrag()) return;
            float height = 0;
            float topmargin = GetMargin(1);
            float leftmargin = GetMargin(2);
            float downmargin = GetMargin(3);
            float rightmargin = GetMargin(4);
            Vector3 mouseDragPosition = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
            Vector3 realCenterPosition = beginDragPosition + (mouseDragPosition - downWorldPosition);
            switch (mouse_down_dir) {
                // Upward motion grows z. In a room, a step larger than the top gap is cut to the
                // gap less 0.5 but not below 0: gap 0.8 and step 1.0 give 0.3, gap 0.3 gives 0.
                // The centre is put half the step from the prefab position along its rotation, so
                // the opposite edge stays put.
                case SlideDir.top:
                    height = Mathf.Abs(Input.GetAxis("Mouse Y")) * speed;
                    if (Input.GetAxis("Mouse Y") > 0 && topmargin >= 0) {
                        if (IsAvailableFurniture()) {
                            if (height > topmargin) {
                                height = Mathf.Max(0, topmargin - adsorbdistance);
                            }
                            topadsorb = true;
                        }
                        boundComponent.Size.z += height;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, height / 2) + SuspendedCeilingView.prefab.transform.position;
                    } else if (Input.GetAxis("Mouse Y") < 0) {
                        topadsorb = false;
                        if (boundComponent.Size.z > (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown) {
                            boundComponent.Size.z -= height;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, height / -2) + SuspendedCeilingView.prefab.transform.position;
                        } else {
                            float length = (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown - boundComponent.Size.z;
                            boundComponent.Size.z = (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, length / 2) + SuspendedCeilingView.prefab.transform.position;
                        }

                    }
                    break;
                // Mirror of top: downward motion grows toward negative z against the bottom gap,
                // and upward motion shrinks with the same minimum.
                case SlideDir.down:
                    height = Mathf.Abs(Input.GetAxis("Mouse Y")) * speed;
                    if (Input.GetAxis("Mouse Y") < 0 && downmargin >= 0) {
                        if (IsAvailableFurniture()) {
                            if (height > downmargin) {
                                height = Mathf.Max(0, downmargin - adsorbdistance);
                            }
                            downadsorb = true;
                        }
                        boundComponent.Size.z += height;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, height / -2) + SuspendedCeilingView.prefab.transform.position;
                    } else if (Input.GetAxis("Mouse Y") > 0) {
                        downadsorb = false;
                        if (boundComponent.Size.z > (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown) {
                            boundComponent.Size.z -= height;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, height / 2) + SuspendedCeilingView.prefab.transform.position;
                        } else {
                            float length = (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown - boundComponent.Size.z;
                            boundComponent.Size.z = (boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, length / -2) + SuspendedCeilingView.prefab.transform.position;
                        }

                    }
                    break;
                // Same pattern on x: leftward motion grows toward negative x against the left gap,
                // and rightward motion shrinks down to ChildSizeLeft plus ChildSizeRight.
                case SlideDir.left:
                    height = Mathf.Abs(Input.GetAxis("Mouse X")) * speed;
                    if (Input.GetAxis("Mouse X") < 0 && leftmargin >= 0) {
                        if (IsAvailableFurniture()) {
                            if (height > leftmargin) {
                                height = Mathf.Max(0, leftmargin - adsorbdistance);
                            }
                            leftadsorb = true;
                        }
                        boundComponent.Size.x += height;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(height / -2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                    } else if (Input.GetAxis("Mouse X") > 0) {
                        leftadsorb = false;
                        if (boundComponent.Size.x > (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight) {
                            boundComponent.Size.x -= height;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(height / 2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                        } else {
                            float length = (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight - boundComponent.Size.x;
                            boundComponent.Size.x = (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(length / -2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                        }

                    }
                    break;
                // Rightward motion grows toward positive x against the right gap; leftward motion
                // shrinks with the same x minimum.
                case SlideDir.right:
                    height = Mathf.Abs(Input.GetAxis("Mouse X")) * speed;
                    if (Input.GetAxis("Mouse X") > 0 && rightmargin >= 0) {
                        if (IsAvailableFurniture()) {
                            if (height > rightmargin) {
                                height = Mathf.Max(0, rightmargin - adsorbdistance);
                            }
                            rightadsorb = true;
                        }
                        boundComponent.Size.x += height;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(height / 2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                    } else if (Input.GetAxis("Mouse X") < 0) {
                        rightadsorb = false;
                        if (boundComponent.Size.x > (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight) {
                            boundComponent.Size.x -= height;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(height / -2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                        } else {
                            float length = (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight - boundComponent.Size.x;
                            boundComponent.Size.x = (boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight;
                            boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(length / 2, 0, 0) + SuspendedCeilingView.prefab.transform.position;
                        }
                    }
                    break;
                default:
                    break;
            }
            boundComponent.CenterOffset();
            // Margins and snapping apply only inside a room; bounds are then recomputed before the
            // bound and the view are drawn.
            if (IsAvailableFurniture()) { ShowMargin(true); Furnituremargin(realCenterPosition, false); } else { ShowMargin(false); }
            boundComponent.CalculateBounds();
            ShowBound(true);
            SuspendedCeilingView.Draw2D();
            UpdateLabel();
        }

        /// <summary>
        /// If the centre moved, pushes a SuspendedCeilingMoveCommand holding oldBound. When the
        /// result is outside every room, that command is undone at once, which puts the ceiling
        /// back where the drag started.
        /// </summary>
        public override void EndDrag2D() {
            if (!CanDrag()) return;
            endDragPosition = boundComponent.Center;
            if (endDragPosition != beginDragPosition && oldBound != null) {
                SuspendedCeilingMoveCommand command = new SuspendedCeilingMoveCommand(boundComponent);
                command.PassPositionValue(oldBound);
                Singleton<HouseDriver>.Instance.SuspendedUndoRedo.AddCommand(command);
            }
            boundComponent.CalculateBounds();
            ShowBound(true);
            SuspendedCeilingView.Draw2D();
            if (!IsAvailableFurniture()) {
                if (endDragPosition != beginDragPosition && oldBound != null) {
                    Singleton<HouseDriver>.Instance.SuspendedUndoRedo.Undo();
                }
                ShowBound(true);
                ShowMargin(true);
            }
            EventDispatcher.Trigger<bool>("SuspendedHandle", true);
        }

        /// <summary>
        /// After the base move, pulls the ceiling against any wall whose gap is within
        /// adsorbdistance.
        /// </summary>
        public override void Move(Vector3 worldPosition) {
            base.Move(worldPosition);
            if (IsAvailableFurniture()) { ShowMargin(true); Furnituremargin(worldPosition, true); } else { ShowMargin(false); }
            ShowBound(true);
            SuspendedCeilingView.Draw2D();
        }
        /// <summary>
        /// With ismove true it moves the whole ceiling. The top margin vector is applied when that
        /// gap is within adsorbdistance; each close left, down or right gap then adds its own
        /// vector, so several sides can snap in one call. With ismove false only the dragged side
        /// snaps, if its flag is set and its gap is above 0 but within adsorbdistance. That side
        /// grows by the gap, its centre shifts half of it and its flag is cleared.
        /// </summary>
        private void Furnituremargin(Vector3 movePosition, bool ismove) {
            float topmargin = GetMargin(1);
            float leftmargin = GetMargin(2);
            float downmargin = GetMargin(3);
            float rightmargin = GetMargin(4);
            Vector3 currentPosition = movePosition + (marginCtrl.margins[0].to - marginCtrl.margins[0].from);
            if (ismove) {
                if (topmargin <= adsorbdistance) {
                    base.Move(currentPosition);
                } else {
                    currentPosition = movePosition;
                }
                if (leftmargin <= adsorbdistance) {
                    currentPosition += marginCtrl.margins[1].to - marginCtrl.margins[1].from;
                    base.Move(currentPosition);
                }
                if (downmargin <= adsorbdistance) {
                    currentPosition += marginCtrl.margins[2].to - marginCtrl.margins[2].from;
                    base.Move(currentPosition);
                }
                if (rightmargin <= adsorbdistance) {
                    currentPosition += marginCtrl.margins[3].to - marginCtrl.margins[3].from;
                    base.Move(currentPosition);
                }
            } else {
                if (topmargin <= adsorbdistance) {
                    if (mouse_down_dir == SlideDir.top && topadsorb && topmargin > 0) {
                        boundComponent.Size.z += topmargin;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, topmargin / 2) + boundComponent.Center;
                        topadsorb = false;
                    }
                }
                if (downmargin <= adsorbdistance) {
                    if (mouse_down_dir == SlideDir.down && downadsorb && downmargin > 0) {
                        boundComponent.Size.z += downmargin;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, downmargin / -2) + boundComponent.Center;
                        downadsorb = false;
                    }
                }
                if (leftmargin <= adsorbdistance) {
                    if (mouse_down_dir == SlideDir.left && leftadsorb && leftmargin > 0) {
                        boundComponent.Size.x += leftmargin;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(leftmargin / -2, 0, 0) + boundComponent.Center;
                        leftadsorb = false;
                    }
                }
                if (rightmargin <= adsorbdistance) {
                    if (mouse_down_dir == SlideDir.right && rightadsorb && rightmargin > 0) {
                        boundComponent.Size.x += rightmargin;
                        boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(rightmargin / 2, 0, 0) + boundComponent.Center;
                        rightadsorb = false;
                    }
                }

            }
            ShowMargin(true);
        }
        /// <summary>
        /// Resizes the side given by status (1 top, 2 left, 3 down, 4 right) by dis in one step.
        /// Status 4 and dis 0.3 add 0.3 to x and move the centre 0.15 along the prefab's x. It
        /// records an undo command when the centre moved. If the result is outside every room it
        /// shows a message and undoes.
        /// </summary>
        public void FastMargin(float dis, int status) {
            oldBound = (BoundComponent)boundComponent.Clone();
            beginDragPosition = boundComponent.Center;
            switch (status) {
                case 1:
                    boundComponent.Size.z += dis;
                    boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, dis / 2) + boundComponent.Center;
                    break;
                case 2:
                    boundComponent.Size.x += dis;
                    boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(dis / -2, 0, 0) + boundComponent.Center;
                    break;
                case 3:
                    boundComponent.Size.z += dis;
                    boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(0, 0, dis / -2) + boundComponent.Center;
                    break;
                case 4:
                    boundComponent.Size.x += dis;
                    boundComponent.Center = SuspendedCeilingView.prefab.transform.rotation * new Vector3(dis / 2, 0, 0) + boundComponent.Center;
                    break;
                default:
                    break;
            }
            endDragPosition = boundComponent.Center;
            if (endDragPosition != beginDragPosition && oldBound != null) {
                SuspendedCeilingMoveCommand command = new SuspendedCeilingMoveCommand(boundComponent);
                command.PassPositionValue(oldBound);
                Singleton<HouseDriver>.Instance.SuspendedUndoRedo.AddCommand(command);
            }
            ShowMargin(true);
            boundComponent.CalculateBounds();
            ShowBound(true);
            SuspendedCeilingView.Draw2D();
            UpdateLabel();
            if (!IsAvailableFurniture()) {
                UIPage.ShowPage<DebugShow>("当前方向不允许吸附到墙体！");
                Singleton<HouseDriver>.Instance.SuspendedUndoRedo.Undo();
                ShowBound(true);
                ShowMargin(true);
            }
            EventDispatcher.Trigger<bool>("SuspendedHandle", true);
        }


        public void DrawIcon() {
            SuspendedCeilingView.DrawIcon();
        }
        public void ShowIcon(bool isShow) {
            SuspendedCeilingView.ShowIcon(isShow);
        }


        /// <summary>
        /// These members have empty bodies, so calling them changes nothing for this type.
        /// </summary>
        public void Mirror() {

        }
        public void MirrorExcute() {

        }
        public void MirrorUndo() {

        }
        public void RotateBefore() { }
        public void RotateAfter() { }
        public void RotateAngle(float angle) { }
        public void RotateCommand(BoundComponent com) { }
        public void Delete() { }
        /// <summary>
        /// Shows or hides the bound prefab when one exists.
        /// </summary>
        public void ShowFurniture3D(bool isShow) {
            Debug.Log(Global3D.enter2DMode);
            if (null != boundComponentView.prefab) {
                boundComponentView.prefab.SetActive(isShow);
            }
        }
        public bool EqualsPrefab(GameObject go) {
            return boundComponentView.prefab.Equals(go);
        }
        /// <summary>
        /// Pushes a FurnitureMoveCommand onto LayoutUndoRedo, not the SuspendedUndoRedo stack used
        /// by drags. It uses the oldBound saved by the last BeginDrag2D or FastMargin.
        /// </summary>
        public void furnitureUndoRedo() {
            FurnitureMoveCommand command = new FurnitureMoveCommand(boundComponent);
            command.PassPositionValue(oldBound);
            Singleton<HouseDriver>.Instance.LayoutUndoRedo.AddCommand(command);
        }
    }
}

/*
 * Fine-grained contracts that a house component model implements to take part in each kind of
 * edit: alignment, area measures, dragging, 2D and 3D drawing, labels, margins, sizing and many
 * single-float offset setters. Code can test a component for one interface instead of for its
 * concrete type.
 */
using UnityEngine;

namespace QuateDor.ZHouse.Models.Interface
{
    /// <summary>
    /// Twenty-two members valued 0 to 21 with no gaps. ToString() returns the member name exactly
    /// as written here.
    /// </summary>
    public enum EditParams
    {
        墙长 = 0,
        长度 = 1,
        宽度 = 2,
        踏步宽 = 3,
        墙厚 = 4,
        厚度 = 5,
        踏步高 = 6,
        墙高 = 7,
        高度 = 8,
        边距 = 9,
        边距1 = 10,
        边距2 = 11,
        边距3 = 12,
        边距4 = 13,
        深度 = 14,
        台面 = 15,
        距地 = 16,
        距顶 = 17,
        直径 = 18,
        墙长备注 = 19,
        地板长度 = 20,
        地板宽度 = 21,
    }

    /// <summary>
    /// Alignment is keyed by the string AlignId, together with a float AlignLimit. The check, move
    /// and plain Move methods take world positions as Vector3.
    /// </summary>
    public interface IAlign
    {
        string AlignId { get; set; }
        float AlignLimit { get; set; }
        bool IsAvailable();
        void AlignCheck(Vector3 worldPosition);
        void Align(string alignId);
        void AlignMove(Vector3 worldPosition);
        void AlignAvailable();
        void DeAlign();
        void Move(Vector3 worldPosition);
    }

    public interface IArea
    {
        float DoorAndWindowArea();
        float WallFaceArea();
    }

    /// <summary>
    /// BoundAlign takes two Vector3 points, whereas IAlign aligns to a string id.
    /// </summary>
    public interface IBoundAlign
    {
        bool IsBoundAlign { get; set; }
        void BoundAlign(Vector3 v1, Vector3 v2);
        void BoundAlignMove(Vector3 worldPosition);
        void DeBoundAlign();
    }

    public interface IDelete
    {
        void Delete();
    }

    public interface IDrag2D
    {
        bool CanDrag();
        void BeginDrag2D();
        void Draging2D();
        void EndDrag2D();
    }

    public interface IDragingDraw2D
    {
        void DragingDraw2D();
    }

    public interface IDraw2D
    {
        void Draw2D();
    }

    public interface IDraw3D
    {
        void Draw3D();
    }

    /// <summary>
    /// Edit values travel as int arrays, both EditParamsValue and the array given to ApplyEdit,
    /// which returns a bool. The string-array property EditParams is a separate member from the
    /// EditParams enum despite the shared name.
    /// </summary>
    public interface IEdit
    {
        bool IsEditing { get; set; }
        string[] EditParams { get; }
        int[] EditParamsValue { get; set; }
        void EnterEdit();
        bool ApplyEdit(int[] paramsValue);
        void ExitEdit();
    }

    public interface ILabel
    {
        void CreateLable();
        void UpdateLabel();
        void DestroyLabel();
        void ShowLabel(bool isShow);
    }

    public interface IMargin
    {
        void MarginLine(bool isShow);
        void CalculateMargin();
    }

    /// <summary>
    /// ComponentEnum comes from the enclosing QuateDor.ZHouse.Models namespace, so it resolves here
    /// without a using directive.
    /// </summary>
    public interface IModel
    {
        string Id { get; set; }
        ComponentEnum Type { get; set; }
    }

    public interface IMove
    {
        void Offset(Vector3 move);
    }

    public interface IOffsetDepth
    {
        void OffsetDepth(float offset);
    }

    public interface IOffsetDiameter
    {
        void OffsetDiameter(float offset);
    }

    public interface IOffsetDistance2Floor
    {
        void OffsetDistance2Floor(float offset);
    }

    public interface IOffsetHMargin
    {
        void OffsetHMargin(float hOffset);
    }

    public interface IOffsetHeight
    {
        void OffsetHeight(float offset);
    }

    public interface IOffsetLength
    {
        void OffsetLength(float offset);
    }

    public interface IOffsetTableBorad
    {
        void OffsetTableBorad(float offset);
    }

    public interface IOffsetVMargin
    {
        void OffsetVMargin(float vOffset);
    }

    public interface IOffsetWidth
    {
        void OffsetWidth(float offset);
    }

    public interface IOpen
    {
        void Open(bool open);
    }

    public interface IPavingLength
    {
        void PavingLength(float offset);
    }

    public interface IPavingWidth
    {
        void PavingWidth(float offset);
    }

    public interface IRemarkLength
    {
        void RemarkLength(float offset);
    }

    /// <summary>
    /// Selection gives its region as a Vector3 array and its values as floats, unlike the int
    /// arrays used by IEdit.
    /// </summary>
    public interface ISelect
    {
        bool IsSelected { get; set; }
        Vector3[] SelectArea { get; }
        float[] SelectParamsValue { get; set; }
        void Select();
        void DeSelect();
    }

    public interface ISize2D
    {
        void Create2DSize();
        void Update2DSize();
        void Destroy2DSize();
        void Show2DSize(bool isShow);
    }

    /// <summary>
    /// Because of the params object array, callers may pass any number of arguments of any type,
    /// including none.
    /// </summary>
    public interface ISize3D
    {
        void Create3DSize(params object[] param);
        void Update3DSize();
        void Show3DSize(bool isShow);
        void Destroy3DSize();
    }

    public interface IStepHeight
    {
        void OffsetStepHeight(float offset);
    }

    public interface IStepWidth
    {
        void OffsetStepWidth(float offset);
    }

    public interface IUpdate2D
    {
        void Update2D();
    }

    /// <summary>
    /// Unlike IUpdate2D, this update takes a bool.
    /// </summary>
    public interface IUpdate3D
    {
        void Update3D(bool isShow);
    }
}

/*
 * Capability contracts for house objects in the Unity scene: creating and destroying a 3D
 * GameObject, three-phase 3D dragging, icons, rotation by a Matrix4x4, 3D selection, and furniture
 * with mirror, rotate, delete and prefab checks. GoDelegate hands a GameObject to UI code.
 */
using UnityEngine;

namespace QuateDor.ZHouse
{
    public interface ICreate3D
    {
        GameObject Create3D();
        void Destroy3D();
    }

    public interface IDrag3D
    {
        void BeginDrag3D();
        void Draging3D();
        void EndDrag3D();
    }

    public interface IDrawIcon
    {
        void DrawIcon();
        void ShowIcon(bool isShow);
    }

    /// <summary>
    /// MirrorExcute pairs with MirrorUndo and RotateBefore pairs with RotateAfter. A RoomController
    /// is reached through the settable RoomCtrl.
    /// </summary>
    public interface IFurniture
    {
        Transform Prefab();
        void Mirror();
        void MirrorExcute();
        void MirrorUndo();
        void RotateBefore();
        void RotateAfter();
        void RotateAngle(float angle);
        void RotateCommand(QuateDor.ZHouse.Models.BoundComponent com);
        void Delete();
        void ShowFurniture3D(bool isShow);
        bool EqualsPrefab(GameObject go);
        bool IsAvailableFurniture();
        RoomController RoomCtrl { get; set; }
    }

    public interface IRotate
    {
        void Rotate(Matrix4x4 matrix);
    }

    public interface ISelect3D
    {
        bool IsSelected3D { get; set; }
        void Select3D();
        void DeSelect3D();
    }
}

namespace QuateDor.ZHouse.UI
{
    public delegate void GoDelegate(UnityEngine.GameObject go);
}

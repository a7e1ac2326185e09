/*
 * Base model for anything placed on a level, carrying an id and a ComponentEnum type. Subclasses
 * override Clone and DockSpiltWall to add their own fields and behavior. ControlType and
 * NeedCalculateBoundSize classify a component purely by its type.
 */
using System;
using QuateDor.ZHouse.Models.Interface;

namespace QuateDor.ZHouse.Models
{
    public class HouseComponent : IEquatable<HouseComponent>, IModel, ICloneable
    {
        public HouseComponent()
            : this(string.Empty, ComponentEnum.None)
        {
            // default constructor
        }

        public HouseComponent(string id, ComponentEnum type)
        {
            this.Id = id;
            this.Type = type;
        }

        public string Id { get; set; }
        public ComponentEnum Type { get; set; }

        /// <summary>
        /// Compares only Id with ==, so two components of different types with the same id are
        /// equal. List&lt;HouseComponent&gt;.Contains uses this IEquatable implementation, which is
        /// how the AddComponent methods skip a second component with an existing id.
        /// </summary>
        public bool Equals(HouseComponent other)
        {
            // 是否id相同
            return this.Id == other.Id;
        }

        //一般Equals定义对象相等逻辑，GetHashCode用来返回对象唯一的识别码
        //若两个对象相等，二者的识别码应相同。故重写Equals必须同时重写GetHashCode
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public virtual object Clone()
        {
            return new HouseComponent(string.Copy(this.Id), this.Type);
        }

        /// <summary>
        /// 是否停靠在墙上并把墙分割开
        /// </summary>
        public virtual bool DockSpiltWall()
        {
            // The base answer is no split; Level.RefreshGraphWithDoorEdge adds a graph edge only
            // for components whose override returns true.
            return false;
        }

        /// <summary>
        /// 是否可划分墙壁的矩形构件（门、窗、栏杆）
        /// </summary>
        public bool ControlType()
        {
            // CurveWall is excluded explicitly even if isAlignDoorOrWindow accepts it, so only
            // rectangular door-like types pass.
            return Type != ComponentEnum.CurveWall && Type.isAlignDoorOrWindow();
        }

        public bool NeedCalculateBoundSize()
        {
            return ControlType();
        }

        public override string ToString()
        {
            return this.Id + "," + this.Type.ToString();
        }
    }
}

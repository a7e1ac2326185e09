/*
 * Models a component as a rectangle on the floor plane, defined by Center, Size (x along Axis, y
 * height, z depth across Axis) and Axis. Every side offset uses the perpendicular (-Axis.z, 0,
 * Axis.x), which is Axis turned a quarter turn in the XZ plane. CalculateBounds fills bounds and
 * the slightly deeper CheckDrawAreBounds. CalculateBoundsOfWallDepend builds corners for a given
 * thickness. SetCenterOnWall maps Center to a point on the wall, and SetBoundCenter maps a wall
 * point back to Center, using per-Type offsets. After Center, Size or Axis change, CalculateBounds
 * must run again; RestPosition does this, but the two Set methods do not.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;

namespace QuateDor.ZHouse.Models
{
    /// <summary>
    /// 可视化矩形构件
    /// </summary>
    public class BoundComponent : HouseComponent
    {
        /// <summary>
        /// The parameterless form uses an empty id, the origin and Config.RectRoomsSize. Clone and
        /// subclasses start from it.
        /// </summary>
        public BoundComponent() : this(
            string.Empty,
            Vector3.zero,
            Config.RectRoomsSize,
            ComponentEnum.BoundComponent)
        {
        }

        public BoundComponent(string id, Vector3 center, Vector3 size, ComponentEnum type)
            : base(id, type)
        {
            Center = center;
            Size = size;
            oldSize = size;
            Axis = Vector3.right;
            // Both arrays must exist before CalculateBounds, because it writes into them and does
            // not allocate new ones.
            bounds = new Vector3[4];
            CheckDrawAreBounds = new Vector3[4];
            CalculateBounds();
        
        }

        /// <summary>
        /// 依附性构件一般会强依附在墙上面，记录墙对象的Id
        /// </summary>
        private string _alignId;

        /// <summary>
        /// An empty or null AlignId means the component is not attached. That turns off the wall
        /// offset for pillar-type components and makes DockSpiltWall false.
        /// </summary>
        public string AlignId
        {
            get => _alignId;
            set => _alignId = value;
        }

        /// <summary>
        /// 宽度（长度方向，取绝对值）
        /// </summary>
        [JsonIgnore]
        public float Wdith
        {
            get => Math.Abs(Size.x);
            // The setter stores the absolute value, so a negative width becomes positive.
            set => Size.x = Math.Abs(value);
        }

        /// <summary>
        /// 高度
        /// </summary>
        [JsonIgnore]
        public float High
        {
            get => Size.y;
            set => Size.y = value;
        }

        /// <summary>
        /// 厚度
        /// </summary>
        [JsonIgnore]
        public float Thickness
        {
            get => Math.Abs(Size.z);
            // Unlike Wdith, the setter keeps the sign. CheckDrawAreBounds and
            // GetCalculateOriginalBounds both read the signed Size.z.
            set => Size.z = value;
        }

        /// <summary>
        /// 中心点
        /// </summary>
        public Vector3 Center;

        /// <summary>
        /// 矩形的长宽高厚度
        /// </summary>
        public Vector3 Size;

        public Vector3 oldSize;

        /// <summary>
        /// 轴方向，规定长的方向是轴
        /// </summary>
        public Vector3 Axis;

        [JsonIgnore]
        public bool haveAlighWall = false;

        /// <summary>
        /// 目的：为了算线与框的交点，以及参考线离最近参考线的距离同时算出高度信息
        /// 包围矩形的四条边点
        /// </summary>
        [JsonIgnore]
        public Vector3[] bounds;

        [JsonIgnore]
        //墙顶部线通过画线是不含厚度的，与各个墙体组合检测时需要厚度而下面距离又需要
        public Vector3[] CheckDrawAreBounds;

        [JsonIgnore]
        //默认计算构件距离起点的距离恒为：原始底面距离顺带其他的个距离等位置
        public Vector3 ComponentCenterInit = Vector3.zero;

        [JsonIgnore]
        public int drawFaceCount = 1;

        [JsonIgnore]
        //轴方向依附墙体后的参考线
        public Vector3[] BoundsOfWallDepend;

        [JsonIgnore]
        public float SizezOfWallDepend = 0;

        [JsonIgnore]
        public Vector3 BoundsCenterSideForEnterDoor = Vector3.zero;

        [JsonIgnore]
        /// <summary>
        /// 包围矩形的对边中点连线的 中点 方便计算直角
        /// </summary>
        public Vector3 BoundsCenterSideForLine
        {
            get
            {
                // A zero vector counts as unset, so a door point exactly at the origin falls
                // through. The else branch needs BoundsOfWallDepend to have been built by
                // CalculateBoundsOfWallDepend first.
                if (!BoundsCenterSideForEnterDoor.Equals(Vector3.zero))
                {
                    return BoundsCenterSideForEnterDoor;
                }
                else
                {
                    Vector3 _tempCenter = (BoundsOfWallDepend[2] + BoundsOfWallDepend[3]) * 0.5f;
                    _tempCenter.y = 0;
                    return _tempCenter;
                }
            }
        }


        [JsonIgnore]
        /// <summary>
        /// 同墙栏杆获取参考点的方式
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        /// <returns></returns>
        public Vector3 BoundsCenterSideForRailing(int index1, int index2)
        {
            // Gives the midpoint of any two corners with y dropped. For example, indices 0 and 1
            // give the middle of the long edge on the +perpendicular side, and 1 and 2 give the
            // middle of the short edge at the +Axis end.
            Vector3 _tempCenter = (bounds[index1] + bounds[index2]) * 0.5f;
            _tempCenter.y = 0;
            return _tempCenter;
        }

        [JsonIgnore]
        //计算窗户里面侧包围矩形的对边中点的 中点 为了计算窗户和内墙的中点移动的距离差
        public Vector3 InsideWallDirection = Vector3.zero;

        [JsonIgnore]
        //窗户能放置的宽度的限制的边界线
        public Vector3[] InsideWallData;

        [JsonIgnore]
        //窗户参考点,这个参考点能最大的决定窗户能放置的宽度
        public Vector3 BoundsCenterSide
        {
            get
            {
                //切记轴方向链式自动更新
                Vector3 tempDir = new Vector3(-Axis.z, 0, Axis.x);

                Vector3 dir = Vector3.zero;
                // The midpoint of corners 2 and 3 lies at Center minus perpendicular times
                // |Size.z|/2. Adding perpendicular times Size.z moves it to the opposite long edge
                // when Size.z is positive. Example: Center (2,0,3), Axis right, Size.z 0.88 gives
                // (2,0,2.56) + (0,0,0.88) = (2,0,3.44).
                if (Type != ComponentEnum.BayWindow)
                {
                    dir = tempDir * Size.z;
                }
                else
                {
                    //飘窗有点殊，已经替其参考点更改默认算壳子厚度的影响
                    dir = tempDir * HouseDrawingModel.Instance.WallThickness;
                }

                Vector3 _tempCenter = (bounds[2] + bounds[3]) * 0.5f + dir;
                _tempCenter.y = 0;
                return _tempCenter;
            }
        }

        [JsonIgnore]
        public Vector3 BoundsCenterSideMeath(float sizez)
        {
            // The corners are built lazily around Center. An existing array is reused as it is,
            // even if it was built with a different thickness.
            if (BoundsOfWallDepend == null)
            {
                CalculateBoundsOfWallDepend(sizez, Vector3.zero);
            }

            //切记轴方向链式自动更新
            Vector3 tempDir = new Vector3(-Axis.z, 0, Axis.x);
            Vector3 dir = Vector3.zero;
            dir = tempDir * sizez;

            // When the array was built here with the same sizez, the result is Center plus
            // perpendicular times sizez/2. Example: Center (2,0,3), Axis right, sizez 0.24 gives
            // midpoint (2,0,2.88) + (0,0,0.24) = (2,0,3.12).
            Vector3 _tempCenter = (BoundsOfWallDepend[2] + BoundsOfWallDepend[3]) * 0.5f + dir;
            _tempCenter.y = 0;
            return _tempCenter;
        }

        [JsonIgnore]
        public Vector3 BoundsCenterSideStatic
        {
            get
            {
                Vector3 dir = Vector3.zero;
                dir = InsideWallDirection.normalized * HouseDrawingModel.Instance.WallThickness;
                // (p0 + dir + dir + p1)/2 equals the midpoint of p0 and p1 plus dir, moved one
                // wall thickness along InsideWallDirection. InsideWallData needs at least two
                // points, and a zero InsideWallDirection normalizes to zero, which gives no shift.
                Vector3 _tempCenter = (InsideWallData[0] + dir + dir + InsideWallData[1]) * 0.5f;
                _tempCenter.y = 0;
                return _tempCenter;
            }
        }


        /// <summary>
        /// 墙的中点
        /// </summary>
        [JsonIgnore] private Vector3 centerOnWall = Vector3.zero;

        [JsonIgnore]
        public Vector3 CenterOnWall
        {
            set => centerOnWall = value;
            get
            {
                // Zero means not yet computed, so a wall point that really is the origin is
                // recomputed on every read. The wall is found by AlignId among the current walls;
                // its Tickness is used, or the default wall thickness if no wall matches.
                if (centerOnWall.Equals(Vector3.zero))
                {
                    List<WallBase> _walls = HouseHelper.House.GetCurrentWalls();
                    WallBase _wall = _walls.Find((w) => w.Id == AlignId);
                    if (_wall != null)
                    {
                        SetCenterOnWall(Center, _wall.Tickness);
                    }
                    else
                    {
                        SetCenterOnWall(Center, HouseDrawingModel.Instance.WallThickness);
                    }
                }

                centerOnWall.y = 0;
                return centerOnWall;
            }
        }

        /// <summary>
        /// Records whether the last default-branch SetBoundCenter call was on the right side. This
        /// makes Axis flip only once when a call switches to the left.
        /// </summary>
        private bool isAxis = true;

        [JsonIgnore]
        /// <summary>
        /// 计算墙上的组件相对墙体的中心
        /// </summary>
        /// <param name="_center"></param>
        public void SetCenterOnWall(Vector3 _center, float wallthickness = 0)
        {
            // Maps Center to the wall point by subtracting a per-Type offset along the
            // perpendicular. SetBoundCenter applies the same offsets in the opposite direction
            // when isRight is true.
            Vector3 dir = new Vector3(-Axis.z, 0, Axis.x);
            Vector3 temp = dir * Size.z * 0.5f;
            Vector3 _tempResult = Vector3.zero;

            switch (Type)
            {
                case ComponentEnum.StrongElectricBox:
                case ComponentEnum.WeakElectricBox:
                case ComponentEnum.AirConditioner:
                case ComponentEnum.EntranceGuard:
                case ComponentEnum.Switch:
                case ComponentEnum.Socket:
                case ComponentEnum.GasMeter:
                case ComponentEnum.UpperWaterInlet:
                case ComponentEnum.DownWaterInlet:
                case ComponentEnum.BarrelHole:
                case ComponentEnum.FloorDrain:
                case ComponentEnum.Radiator:
                case ComponentEnum.SquareLandMark:
                case ComponentEnum.CircularWallMark:
                case ComponentEnum.BeamBase:
                case ComponentEnum.FloorMark:
                case ComponentEnum.WallMark:
                case ComponentEnum.InnerWall:
                case ComponentEnum.Flue:
                case ComponentEnum.BarePipe:
                case ComponentEnum.StraightLadder:
                {
                    // Gives centerOnWall = Center + perpendicular × (Size.z + wall)/2. Example: a
                    // socket with depth 0.02 on a 0.12 wall with Axis right is moved by
                    // (0,0,0.07).
                    _tempResult = -temp - dir * wallthickness * 0.5f;
                    centerOnWall = _center - _tempResult;
                }
                    break;
                case ComponentEnum.BayWindow:
                {
                    // Gives centerOnWall = Center − perpendicular × (Size.z − wall)/2. Example:
                    // depth 0.6 on a 0.12 wall moves it by (0,0,−0.24).
                    _tempResult = temp - dir * wallthickness * 0.5f;
                    centerOnWall = _center - _tempResult;
                }
                    break;
                case ComponentEnum.AirConditioning:
                {
                    // Gives centerOnWall = Center − perpendicular × (Size.z + wall)/2, the
                    // opposite side from the first group.
                    _tempResult = temp + dir * wallthickness * 0.5f;
                    centerOnWall = _center - _tempResult;
                }
                    break;
                case ComponentEnum.Cylinder:
                case ComponentEnum.GroundHole:
                case ComponentEnum.Floor:
                case ComponentEnum.PillarBase:
                {
                    // When attached, the offset simplifies to −perpendicular × (Size.z + wall)/2,
                    // the same result as the first group. When unattached, Center is already the
                    // wall point.
                    if (string.IsNullOrEmpty(AlignId)) _tempResult = Vector3.zero;
                    else _tempResult = temp - dir * wallthickness * 0.5f - dir * Size.z;
                    centerOnWall = _center - _tempResult;
                }
                    break;
                default:
                {
                    centerOnWall = _center;
                    break;
                }
            }

            centerOnWall.y = 0;
        }


        [JsonIgnore]
        /// <summary>
        /// 计算墙上的组件相对墙体的中心
        /// </summary>
        /// <param name="_center"></param>
        /// <param name="wallthickness"></param>
        /// <param name="isRight"></param>
        public void SetBoundCenter(Vector3 _center, float wallthickness = 0, bool isRight = true)
        {
            // Stores the wall point through the setter, so later CenterOnWall reads return it
            // without a wall lookup, unless it is zero.
            CenterOnWall = _center;
            Vector3 dir = new Vector3(-Axis.z, 0, Axis.x);
            Vector3 temp = dir * Size.z * 0.5f;
            Vector3 _tempResult = Vector3.zero;

            switch (Type)
            {
                case ComponentEnum.Flue:
                case ComponentEnum.BarePipe:
                case ComponentEnum.StraightLadder:
                case ComponentEnum.StrongElectricBox:
                case ComponentEnum.WeakElectricBox:
                case ComponentEnum.AirConditioner:
                case ComponentEnum.EntranceGuard:
                case ComponentEnum.Switch:
                case ComponentEnum.Socket:
                case ComponentEnum.GasMeter:
                case ComponentEnum.UpperWaterInlet:
                case ComponentEnum.DownWaterInlet:
                case ComponentEnum.BarrelHole:
                case ComponentEnum.FloorDrain:
                case ComponentEnum.Radiator:
                case ComponentEnum.SquareLandMark:
                case ComponentEnum.CircularWallMark:
                case ComponentEnum.BeamBase:
                case ComponentEnum.FloorMark:
                case ComponentEnum.WallMark:
                case ComponentEnum.InnerWall:
                {
                    if (!isRight)
                    {
                        dir = -dir;
                        temp = dir * Size.z * 0.5f;
                    }

                    // Example: a socket at wall point (0,0,0) with Axis right, depth 0.02 and wall
                    // 0.12 gets Center (0,0,−0.07), which SetCenterOnWall maps back to the origin.
                    // With isRight false, the flipped perpendicular gives (0,0,0.07).
                    _tempResult = -temp - dir * wallthickness * 0.5f;
                    Center = _center + _tempResult;
                }
                    break;
                case ComponentEnum.BayWindow:
                {
                    // BayWindow and AirConditioning ignore isRight and always use the same side.
                    _tempResult = temp - dir * wallthickness * 0.5f;
                    Center = _center + _tempResult;
                }
                    break;
                case ComponentEnum.AirConditioning:
                {
                    _tempResult = temp + dir * wallthickness * 0.5f;
                    Center = _center + _tempResult;
                }
                    break;
                case ComponentEnum.Cylinder:
                case ComponentEnum.GroundHole:
                case ComponentEnum.Floor:
                case ComponentEnum.PillarBase:
                {
                    //鉴于内外侧，所以方向改变
                    if (!isRight)
                    {
                        dir = -dir;
                        temp = dir * Size.z * 0.5f;
                    }

                    if (string.IsNullOrEmpty(AlignId)) _tempResult = Vector3.zero;
                    else _tempResult = temp - dir * wallthickness * 0.5f - dir * Size.z;
                    Center = _center + _tempResult;
                }
                    break;
                default:
                {
                    // Enum order decides this branch. Only types numbered after SectionBoundary
                    // get side handling; all others use the wall point itself as Center.
                    if (Type > ComponentEnum.SectionBoundary)
                    {
                        if (!isRight)
                        {
                            // Axis is negated only on the first left-side call after a right-side
                            // one. Later left calls already have a flipped Axis, whose
                            // perpendicular points the other way, so dir needs no further
                            // negation. A right-side call does not flip Axis back.
                            if (isAxis)
                            {
                                dir = -dir;
                                Axis = -Axis;
                            }

                            temp = dir * Size.z * 0.5f;
                        }

                        isAxis = isRight;

                        if (string.IsNullOrEmpty(AlignId)) _tempResult = Vector3.zero;
                        else _tempResult = temp - dir * wallthickness * 0.5f - dir * Size.z;
                        // When attached, Center = wall point − perpendicular × (Size.z + wall)/2,
                        // measured from the current, possibly flipped, Axis.
                        Center = _center + _tempResult;
                    }
                    else
                    {
                        Center = _center;
                    }


                    break;
                }
            }
        }

        /// <summary>
        /// 重设位置信息
        /// </summary>
        /// <param name="vector3"></param>
        public void RestPosition(Vector3 vector3)
        {
            // Only the x and z of the delta are applied. CenterOnWall is moved by the same amount
            // so both stay in step, and then the corners are rebuilt.
            Center += new Vector3(vector3.x, 0, vector3.z);
            CenterOnWall += new Vector3(vector3.x, 0, vector3.z); //注意计算构件相对墙体
            CalculateBounds();
        }

        /// <summary>
        /// 计算边界，即四个定点坐标
        /// </summary>
        public void CalculateBounds()
        {
            //忽略y的距离
            Vector3 tempCenter = Center;
            tempCenter.y = 0;
            // Example: Center (2,0,3), Axis right, Size (0.88,0,0.88) gives temp (0.44,0,0) and
            // tempDir (0,0,0.44). The corners are then (1.56,0,3.44), (2.44,0,3.44), (2.44,0,2.56)
            // and (1.56,0,2.56). Absolute sizes keep this order when sizes are negative, and a
            // non-unit Axis scales the rectangle.
            Vector3 dir = new Vector3(-Axis.z, 0, Axis.x);
            Vector3 temp = Axis * Math.Abs(Size.x) * 0.5f;
            Vector3 tempDir = dir * Math.Abs(Size.z) * 0.5f;
            //逆时针的方向
            bounds[0] = tempCenter - temp + tempDir;
            bounds[1] = tempCenter + temp + tempDir;
            bounds[2] = tempCenter + temp - tempDir;
            bounds[3] = tempCenter - temp - tempDir;


            //墙顶部线通过画线是不含厚度的，与各个墙体组合检测时需要厚度而下面距离又需要,注意隔断的厚度影响交点，一半厚度时只能检测到门槛条的交叉点
            float flag = this.Size.z > 0 ? 1 : -1;
            var _tempDir = dir * (Size.z + 0.005f * flag) * 0.5f;
            CheckDrawAreBounds[0] = tempCenter - temp + _tempDir;
            CheckDrawAreBounds[1] = tempCenter + temp + _tempDir;
            CheckDrawAreBounds[2] = tempCenter + temp - _tempDir;
            CheckDrawAreBounds[3] = tempCenter - temp - _tempDir;
        }

        /// <summary>
        /// 选择区域：包围矩形，长宽至少为minX、minZ
        /// </summary>
        public Vector3[] SelectArea(float minX, float minZ)
        {
            Vector3 center = new Vector3(Center.x, 0, Center.z);
            // Nothing is stored; the corners follow the same order as bounds. Example: a switch of
            // length 0.086 with minX 0.3 gets corners 0.15 from the center along Axis.
            Vector3 x = Axis * Math.Max(Math.Abs(Size.x), minX) * 0.5f;
            Vector3 z = new Vector3(-Axis.z, 0, Axis.x) * Math.Max(Math.Abs(Size.z), minZ) * 0.5f;
            return new[] { center - x + z, center + x + z, center + x - z, center - x - z };
        }

        public override bool DockSpiltWall()
        {
            // Both the base ControlType check and a non-empty AlignId are required.
            return ControlType() && !string.IsNullOrEmpty(AlignId);
        }

        /// <summary>
        /// 是否参与边距计算的落地家具（模板表中不靠墙的组件）
        /// </summary>
        public bool IsMarginHouseComponent()
        {
            // Depends on enum numbering: the value must be at least 100 and ordered before
            // SectionBoundary.
            return (int)Type > 99 && Type < ComponentEnum.SectionBoundary;
        }

        /// <summary>
        /// 计算原始包围矩形
        /// </summary>
        /// <returns></returns>
        public Vector3[] GetCalculateOriginalBounds()
        {
            #region 恢复默认的值

            // Works on a clone, so this component's own bounds stay untouched. Unlike
            // CalculateBounds, it uses signed sizes, so a negative Size.x swaps the corners along
            // Axis. The returned array belongs to the clone.
            BoundComponent component = Clone() as BoundComponent;
            Vector3 tempCenter = component.Center;
            tempCenter.y = 0;
            Vector3 dir = new Vector3(-component.Axis.z, 0, component.Axis.x);
            Vector3 temp = component.Axis * component.Size.x * 0.5f;
            Vector3 tempDir = dir * component.Size.z * 0.5f;
            //逆时针的方向
            component.bounds[0] = tempCenter - temp + tempDir;
            component.bounds[1] = tempCenter + temp + tempDir;
            component.bounds[2] = tempCenter + temp - tempDir;
            component.bounds[3] = tempCenter - temp - tempDir;
            return component.bounds;

            #endregion
        }


        /// <summary>
        /// 偏移矫正中心； 重复set的话 如果不做好判断 就会导致偏移会一直加上去 
        /// </summary>
        public virtual void CenterOffset()
        {
        }


        /// <summary>
        /// 获取组件的顶点信息 用来用户渲染立体图
        /// </summary>
        /// <returns></returns>
        public List<Vector3> GetComponentVertexList(ComponentEnum componentEnum = ComponentEnum.None)
        {
            List<Vector3> components = new List<Vector3>();
            // Reading CenterOnWall may trigger the wall lookup. The result is the +Axis end, then
            // the −Axis end, of the length line. Example: center (1,0,0), Axis right, Size.x 0.9
            // gives (1.45,0,0) and (0.55,0,0) before MathUtils.RoundVector3 and
            // MathHelper.IgnoreYVector3 are applied.
            Vector3 center = this.CenterOnWall;
            Vector3 dir = this.Axis;
            Vector3 size = this.Size;

            components.Add(MathHelper.IgnoreYVector3(MathUtils.RoundVector3(center + size.x * 0.5f * dir)));
            components.Add(MathHelper.IgnoreYVector3(MathUtils.RoundVector3(center + size.x * 0.5f * -dir)));

            return components;
        }


        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // BoundsOfWallDepend is shared by reference, while bounds is rebuilt from the copied
            // values. Fields not assigned here keep the parameterless defaults: oldSize is
            // Config.RectRoomsSize, CenterOnWall is recomputed on read, and isAxis is true.
            BoundComponent component = new BoundComponent();
            var _tempId = string.Copy(Id);
            component.Id = _tempId;
            component.Type = Type;
            component.Center = Center;
            component.SizezOfWallDepend = SizezOfWallDepend;
            component.ComponentCenterInit = ComponentCenterInit;
            component.BoundsOfWallDepend = BoundsOfWallDepend;
            component.Size = Size;
            if (!string.IsNullOrEmpty(AlignId))
            {
                component.AlignId = string.Copy(AlignId);
            }

            component.Axis = Axis;
            component.CalculateBounds();
            return component;
        }

        /// <summary>
        /// 用于输出文件的
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each Vector3 text already contains commas, so splitting on commas does not separate
            // center from size.
            return Center.ToString() + "," + Size.ToString();
        }

        /// <summary>
        /// 计算依墙后的值;center为空时判断为不依墙的中点，不为空时为构件依附墙后的中点；
        /// </summary>
        /// <param name="thickness"></param>
        /// <param name="_center"></param>
        [JsonIgnore]
        public void CalculateBoundsOfWallDepend(float thickness, Vector3 _center)
        {
            // A new array is allocated on every call, so references taken earlier, such as one
            // held by a clone, keep the old corners.
            BoundsOfWallDepend = new Vector3[4];
            //忽略y的距离
            Vector3 tempCenter = Center;
            // A zero _center means the corners are built around Center instead.
            if (!_center.Equals(Vector3.zero))
            {
                tempCenter = _center;
            }

            tempCenter.y = 0;
            Vector3 tempDir = new Vector3(-Axis.z, 0, Axis.x);
            // Length comes from signed Size.x and depth from the thickness argument, not Size.z.
            // Example: Center (2,0,3), Axis right, Size.x 0.9, thickness 0.24 gives corners at x
            // 1.55 and 2.45, z 3.12 and 2.88.
            Vector3 tempAxis = Axis * Size.x * 0.5f;
            Vector3 tempDirWithThickness = tempDir * thickness * 0.5f;
            //逆时针的方向
            BoundsOfWallDepend[0] = tempCenter - tempAxis + tempDirWithThickness;
            BoundsOfWallDepend[1] = tempCenter + tempAxis + tempDirWithThickness;
            BoundsOfWallDepend[2] = tempCenter + tempAxis - tempDirWithThickness;
            BoundsOfWallDepend[3] = tempCenter - tempAxis - tempDirWithThickness;
        }

        [JsonIgnore]
        public Vector3 GetOutPoint(Vector3 v0, float wallthickness)
        {
            Vector3 dir = new Vector3(-Axis.z, 0, Axis.x);
            // Moves v0 one full wallthickness along the perpendicular. For example, Axis right and
            // 0.12 gives v0 + (0,0,0.12).
            return v0 + dir * wallthickness;
        }
    }
}

/*
 * Represents a point in the house plan as a HouseComponent with an id, a position and a VertexEnum
 * kind; equality compares positions within 0.001, ordering defers to a Vector3 comparison, and
 * cloning keeps the same id.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using QuateDor.ZHouse.Utils;
using UnityEngine;

namespace QuateDor.ZHouse.Models
{
    public class Vertex : HouseComponent, IEquatable<Vertex>, IComparable<Vertex>
    {
        private Vector3 point;

        /// <summary>
        /// Position given to vertices built with the default constructor.
        /// </summary>
        public static Vector3 UnInitVector3 = new Vector3(-1000, -1000, -1000);

        public Vertex() : this(string.Empty, UnInitVector3)
        {

        }

        /// <summary>
        /// Gets a fresh id from IDUtils, unlike Clone, which reuses the existing one.
        /// </summary>
        public Vertex(Vector3 v) : this(IDUtils.NewId(), v)
        {

        }

        /// <summary>
        /// Constructors without a VertexEnum argument leave this as WallPoint.
        /// </summary>
        private VertexEnum vertexEnum = VertexEnum.WallPoint;

        public Vertex(string id, Vector3 v) : base(id, ComponentEnum.Vertex)
        {
            this.point = v;
        }

        public Vertex(string id, Vector3 v, VertexEnum ve) : base(id, ComponentEnum.Vertex)
        {
            this.point = v;
            vertexEnum = ve;
        }

        public Vector3 P
        {
            get
            {
                return point;
            }
            set
            {
                point = value;
            }
        }

        /// <summary>
        /// JsonIgnore keeps the kind out of JsonFx serialization.
        /// </summary>
        [JsonIgnore]
        public VertexEnum VertexEnum
        {
            get
            {
                return vertexEnum;
            }
            set
            {
                vertexEnum = value;
            }
        }

        /// <summary>
        /// Compares only the point, within 0.001; Id and VertexEnum play no part.
        /// </summary>
        public bool Equals(Vertex other)
        {
            return EqualsValue(other);
        }

        public int CompareTo(Vertex other)
        {
            // A null other ranks this vertex first.
            if(other == null)
            {
                return -1;
            }
            return point.CompareTo(other.point);
        }

        public bool EqualsValue(Vertex other)
        {
            if(other == null)
            {
                return false;
            }
            return point.EqualsWithEpsilonLower(other.point, 0.001f);
        }

        public bool EqualsVertexEnum(VertexEnum vertexEnum)
        {
            return this.vertexEnum == vertexEnum;
        }

        /// <summary>
        /// Same 0.001 tolerance as the Vertex overload, for checking against a raw position.
        /// </summary>
        public bool EqualsValue(Vector3 other)
        {
            return point.EqualsWithEpsilonLower(other, 0.001f);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("id: {0}, vec: {1}", Id, P);
        }

        public override object Clone()
        {
            string id = string.Empty;
            // A null or empty Id becomes string.Empty in the clone.
            if(!string.IsNullOrEmpty(Id))
            {
                id = string.Copy(Id);
            }
            return new Vertex(id, P, vertexEnum);
        }
    }
}

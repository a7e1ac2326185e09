/*
 * Holds one edge of an UndirectedSparseGraph as two Vector3 end points.
 * UndirectedSparseGraph.Edges builds these and relies on Equals to drop the second copy of each
 * edge.
 */
using System;
using UnityEngine;
using QuateDor.ZHouse.Models;

namespace QuateDor.DrataDex.Graphs
{
    /// <summary>
    /// Represents an edge in a graph that doesn't have a weight.
    /// </summary>
    public class UnweightedEdge : IEquatable<UnweightedEdge>, IComparable<UnweightedEdge>
    {
        public UnweightedEdge(Vector3 src, Vector3 dst)
        {
            this.Source = src;
            this.Destination = dst;
        }

        public Vector3 Source { get; set; }

        public Vector3 Destination { get; set; }

        /// <summary>
        /// Treats the edge as undirected: it matches other when the ends agree in the same or
        /// swapped order, each pair compared with EqualsWithEpsilonLower at 0.001. Null never
        /// matches.
        /// </summary>
        public bool Equals(UnweightedEdge other)
        {
            if (other == null)
            {
                return false;
            }

            bool ret = (Source.EqualsWithEpsilonLower(other.Source, 0.001f) && Destination.EqualsWithEpsilonLower(other.Destination, 0.001f)) ||
                (Source.EqualsWithEpsilonLower(other.Destination, 0.001f) && Destination.EqualsWithEpsilonLower(other.Source, 0.001f));
            return ret;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public int CompareTo(UnweightedEdge other)
        {
            if (Equals(other))
            {
                return 0;
            }
            if (other == null)
            {
                return 1;
            }
            bool swap = CompareVector(Source, Destination) > 0;
            bool otherSwap = CompareVector(other.Source, other.Destination) > 0;
            int c = CompareVector(swap ? Destination : Source, otherSwap ? other.Destination : other.Source);
            if (c != 0)
            {
                return c;
            }
            return CompareVector(swap ? Source : Destination, otherSwap ? other.Source : other.Destination);
        }

        private static int CompareVector(Vector3 a, Vector3 b)
        {
            int c = a.x.CompareTo(b.x);
            if (c != 0)
            {
                return c;
            }
            c = a.y.CompareTo(b.y);
            if (c != 0)
            {
                return c;
            }
            return a.z.CompareTo(b.z);
        }
    }
}

/*
 * Declares Clipper's result tree and the small linked records its polygon engine uses; SearchRoom
 * walks the tree from GetFirst after its union.
 */
using System;
using System.Collections.Generic;

namespace ClipperLib
{
    /// <summary>
    /// Root of a clipping result: m_Childs holds the top-level contours and m_AllPolys is the flat
    /// node list that Clear empties and Total counts.
    /// </summary>
    public class PolyTree : PolyNode
    {
        internal List<PolyNode> m_AllPolys = new List<PolyNode>();

        /// <summary>
        /// Each entry is nulled before the list is cleared, then the top-level children are emptied
        /// too.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_AllPolys.Count; i++)
                m_AllPolys[i] = null;
            m_AllPolys.Clear();
            m_Childs.Clear();
        }

        /// <summary>
        /// Gives null for an empty result rather than throwing, which ends SearchRoom's walk at
        /// once.
        /// </summary>
        public PolyNode GetFirst()
        {
            if (m_Childs.Count > 0)
                return m_Childs[0];
            else
                return null;
        }

        public int Total
        {
            get
            {
                // Counts every stored node, less one when the first top-level child is not the
                // first stored node.
                int result = m_AllPolys.Count;
                //with negative offsets, ignore the hidden outer polygon ...
                if (result > 0 && m_Childs[0] != m_AllPolys[0]) result--;
                return result;
            }
        }
    }

    //------------------------------------------------------------------------------
    // IntersectNode - a structure storing info about intersecting edges
    //------------------------------------------------------------------------------

    public class IntersectNode
    {
        internal TEdge Edge1;
        internal TEdge Edge2;
        internal IntPoint Pt;
    }

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    public class MyIntersectNodeSort : IComparer<IntersectNode>
    {
        /// <summary>
        /// Orders by Y descending: node1.Y 3 and node2.Y 7 give 4, so 1 comes back and node1 sorts
        /// after node2.
        /// </summary>
        public int Compare(IntersectNode node1, IntersectNode node2)
        {
            Int64 i = node2.Pt.Y - node1.Pt.Y;
            if (i > 0) return 1;
            else if (i < 0) return -1;
            else return 0;
        }
    }


    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class LocalMinima
    {
        /// <summary>
        /// Linked list node holding a Y value with a left and a right bound, chained through Next.
        /// </summary>
        internal Int64 Y;
        internal TEdge LeftBound;
        internal TEdge RightBound;
        internal LocalMinima Next;
    }

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class Scanbeam
    {
        /// <summary>
        /// Singly linked list of Y values.
        /// </summary>
        internal Int64 Y;
        internal Scanbeam Next;
    }

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class Maxima
    {
        /// <summary>
        /// Doubly linked list of X values.
        /// </summary>
        internal Int64 X;
        internal Maxima Next;
        internal Maxima Prev;
    }

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class OutPt
    {
        /// <summary>
        /// Output vertex linked both ways, carrying a point and an Idx number.
        /// </summary>
        internal int Idx;
        internal IntPoint Pt;
        internal OutPt Next;
        internal OutPt Prev;
    }

    //------------------------------------------------------------------------------
    //------------------------------------------------------------------------------

    internal class Join
    {
        /// <summary>
        /// Pairs two output points with an offset point.
        /// </summary>
        internal OutPt OutPt1;
        internal OutPt OutPt2;
        internal IntPoint OffPt;
    }
}

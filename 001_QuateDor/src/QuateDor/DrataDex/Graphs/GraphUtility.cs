/*
 * Numbers the graph's vertices 0, 1, 2… in the order Graph.Vertices lists them, and fills two
 * dictionaries so a point's index and an index's point are each found in one lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuateDor.DrataDex.Graphs
{
    /// <summary>
    /// This class contains methods for learning graph problems.
    /// </summary>
    public class GraphUtility
    {

        public Dictionary<Vector3, int> nodesToIndices { get; set; }
        public Dictionary<int, Vector3> indicesToNodes { get; set; }

        public GraphUtility()
        {
        }

        public void InitializeDataMembers(UndirectedSparseGraph Graph)
        {
            int verticesCount = Graph.VerticesCount;
            nodesToIndices = new Dictionary<Vector3, int>();
            indicesToNodes = new Dictionary<int, Vector3>();
            int index = 0;
            foreach (var node in Graph.Vertices)
            {
                // Keeps the indices within 0 to VerticesCount-1.
                if (index >= verticesCount)
                {
                    break;
                }
                nodesToIndices.Add(node, index);
                indicesToNodes.Add(index, node);
                index++;
            }
        }
    }
}

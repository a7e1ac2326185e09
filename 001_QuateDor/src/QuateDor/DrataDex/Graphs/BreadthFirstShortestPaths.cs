/*
 * Computes unweighted shortest paths from one source vertex of an UndirectedSparseGraph whose
 * vertices are Vector3 points. The constructor validates its arguments, gives each vertex an array
 * index and runs one breadth-first search that fills visited, distances (edge counts) and
 * predecessors. The query methods only read those arrays afterwards, so later changes to the graph
 * are not reflected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuateDor.DrataDex.Graphs
{
    public class BreadthFirstShortestPaths
    {
        /// <summary>
        /// Number of vertices in the graph.
        /// </summary>
        private int verticesCount;
        private bool[] visited;

        /// <summary>
        /// distance[s] stors the distance of the shortest path from source to s.
        /// </summary>
        private int[] distances;

        /// <summary>
        /// predecessors[v] stores the immidiate preceesar of vertex v in the shortest path from source to v.
        /// </summary>
        private int[] predecessors;

        /// <summary>
        /// Vertices are found through Dictionary lookups, so a query point must be equal under
        /// Vector3.Equals to the stored vertex.
        /// </summary>
        private Dictionary<Vector3, int> nodesToIndices;
        private List<Vector3> indicesToNodes;

        /// <summary>
        /// Distance left on vertices the search never reaches, so DistanceTo returns int.MaxValue
        /// for them.
        /// </summary>
        private const int INFINITY = int.MaxValue;

        /// <summary>
        /// 2. Shortest paths from source to all other vertices in an undirected sparce graph.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="Source"></param>
        public BreadthFirstShortestPaths(UndirectedSparseGraph graph, Vector3 Source)
        {
            if (graph == null)
            {
                throw new System.ArgumentNullException();
            }

            if (!graph.HasVertex(Source))
            {
                throw new System.ArgumentException("The source vertex doesn't belong to graph.");
            }

            InitializeDataMembers(graph);
            BreadthFirstSearch(graph, Source);
        }

        private void InitializeDataMembers(UndirectedSparseGraph Graph)
        {
            verticesCount = Graph.VerticesCount;
            visited = new bool[verticesCount];
            distances = new int[verticesCount];
            predecessors = new int[verticesCount];
            nodesToIndices = new Dictionary<Vector3, int>();
            indicesToNodes = new List<Vector3>();

            int count = 0;

            // Indices follow the enumeration order of graph.Vertices. Dictionary.Add throws if a
            // Vector3 repeats, and the count check stops the loop if more than VerticesCount items
            // are enumerated.
            foreach (Vector3 item in Graph.Vertices)
            {
                if (count >= verticesCount)
                {
                    break;
                }

                visited[count] = false;
                distances[count] = INFINITY;
                predecessors[count] = -1;
                nodesToIndices.Add(item, count);
                indicesToNodes.Add(item);

                count++;
            }
        }

        private void BreadthFirstSearch(UndirectedSparseGraph graph, Vector3 source)
        {
            // A vertex is marked visited when it is enqueued, not when it is dequeued. This keeps
            // it in the queue at most once and fixes its distance at the first, shortest, level
            // that reaches it.
            distances[nodesToIndices[source]] = 0;
            visited[nodesToIndices[source]] = true;

            Queue<Vector3> queue = new Queue<Vector3>(verticesCount);
            queue.Enqueue(source);

            while (queue.Count > 0)
            {
                Vector3 currentVertex = queue.Dequeue();
                int index = nodesToIndices[currentVertex];

                // Each neighbour must also be a vertex of the graph, or the index lookup throws.
                foreach (Vector3 node in graph.Neighbours(currentVertex))
                {
                    int currentIndex = nodesToIndices[node];

                    if (!visited[currentIndex])
                    {
                        predecessors[currentIndex] = index;
                        distances[currentIndex] = distances[index] + 1;
                        visited[currentIndex] = true;
                        queue.Enqueue(node);
                    }
                }
            }
        }

        /// <summary>
        /// Obtain if there is a path between the source and the vertex.
        /// </summary>
        /// <param name="destination"></param>
        /// <returns></returns>
        public bool HasPathTo(Vector3 destination)
        {
            if (!nodesToIndices.ContainsKey(destination))
            {
                throw new System.Exception("Graph doesn't have the specified vertex.");
            }

            int currentIndex = nodesToIndices[destination];

            return visited[currentIndex];
        }

        /// <summary>
        /// Obtain distance between the source and the vertex.
        /// </summary>
        /// <param name="destination"></param>
        /// <returns></returns>
        public long DistanceTo(Vector3 destination)
        {
            if (!nodesToIndices.ContainsKey(destination))
            {
                throw new System.Exception("Graph doesn't have the specified vertex.");
            }

            int currentIndex = nodesToIndices[destination];

            return distances[currentIndex];
        }


        public IEnumerable<Vector3> ShortestPathTo(Vector3 destination)
        {
            if (!nodesToIndices.ContainsKey(destination))
            {
                throw new System.Exception("Graph doesn't have the specified vertex.");
            }

            if (!HasPathTo(destination))
            {
                // An unreachable destination gives null rather than an empty sequence.
                return null;
            }

            int currentIndex = nodesToIndices[destination];

            Stack<Vector3> stack = new Stack<Vector3>();

            int tempIndexOfPredecessor = currentIndex;

            // Walks predecessors back from the destination until the source (distance 0). With
            // edges A–B, A–C and C–D and source A, destination D pushes D, then C, then A. A Stack
            // enumerates from its top, so the result reads A, C, D.
            while (distances[tempIndexOfPredecessor] != 0)
            {
                stack.Push(indicesToNodes[tempIndexOfPredecessor]);
                tempIndexOfPredecessor = predecessors[tempIndexOfPredecessor];
            }
            stack.Push(indicesToNodes[tempIndexOfPredecessor]);

            return stack;
        }

    }
}

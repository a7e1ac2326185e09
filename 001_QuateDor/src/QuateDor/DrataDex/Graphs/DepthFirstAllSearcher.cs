/*
 * Finds closed loops in an UndirectedSparseGraph that pass through points used by no room polygon,
 * and exposes a set of non-overlapping loops through Paths. Init copies the vertices into
 * indicesToNodes and their neighbour lists into neighbours in the same order, so one int index
 * names a vertex everywhere. SearchPaths picks edges that touch new points, enumerates every
 * simple path joining each edge's ends, and passes the pooled paths to HandleAllPaths. That method
 * ranks the loops by area and keeps them greedily.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using QuateDor.ZHouse.Models;

namespace QuateDor.DrataDex.Graphs
{
    public class DepthFirstAllPaths
    {
        /// <summary>
        /// Enumerates every simple path from source to destination without recursion. The stack is
        /// the current path, visited marks the vertices on it, and neighbourIndices holds, for each
        /// vertex, the next neighbour slot to try when the search returns to it. Enumerating a
        /// Stack runs from top to bottom, so paths are stored destination first. Example, square
        /// 0-1-2-3 with source 0 and destination 1: the direct path 0,1 is skipped and [1,2,3,0] is
        /// recorded, which closes into a loop through the edge 0–1.
        /// </summary>
        private void DepthFirstSearcher(int source, int destination, out List<int[]> allPaths) 
        {
            allPaths = new List<int[]>();
            Stack<int> stack = new Stack<int>();
            bool[] visited = new bool[verticesCount];
            Dictionary<int, int> neighbourIndices = new Dictionary<int, int>();
            for (int i = 0; i < verticesCount; i++)
                neighbourIndices.Add(i, 0);
            
            visited[source] = true;
            stack.Push(source);
            while (stack.Count > 0)
            {
                var current = stack.Peek();
                if (current == destination)
                {
                    // A stack of two is the edge itself, which would give a loop with no area, so
                    // only paths of three or more vertices are kept.
                    if (stack.Count > 2)
                    {
                        var path = new int[stack.Count];
                        int index = 0;
                        foreach (var item in stack)
                        {
                            path[index] = item;
                            index++;
                        }
                        allPaths.Add(path);
                    }
               
                    // Backtracks from the destination without moving its neighbour slot, so other
                    // routes can reach it again.
                    stack.Pop();
                    visited[current] = false;
                }

                else
                {
                    var neighbours = this.neighbours[current];
                    if (neighbours != null)
                    {
                        bool allChildrenVisited = true;
                        for (int i = neighbourIndices[current]; i < neighbours.Count; i++)
                        {
                            // Neighbours are held as points and mapped back to indices, so every
                            // neighbour must match some vertex in indicesToNodes.
                            int neighbourIndice = GetNodeIndices(neighbours[i]);
                            if (!visited[neighbourIndice])
                            {
                                neighbourIndices[current] = i + 1;
                                visited[neighbourIndice] = true;
                                stack.Push(neighbourIndice);
                                allChildrenVisited = false;
                                break;
                            }
                        }

                        // No untried neighbour is left. Resetting the slot to 0 lets a later path
                        // that reaches current try all of its neighbours again; then current is
                        // popped and unmarked.
                        if (allChildrenVisited)
                        {
                            for (int i = 0; i < neighbourIndices[current]; i++)
                            {
                                int neighbourIndice = GetNodeIndices(neighbours[i]);
                                if (visited[neighbourIndice] && !stack.Contains(neighbourIndice))
                                {
                                    visited[neighbourIndice] = false;
                                }
                            }
                            neighbourIndices[current] = 0;
                            stack.Pop();
                            visited[current] = false;
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Recursive traversal over the adjacency matrix. Each edge it follows into an unvisited
        /// vertex is set to -1 in both directions, so the entries still at 1 are edges that did not
        /// lead to a new vertex.
        /// </summary>
        private void DepthFirstSearcher_Matrix(int[,] matrix, bool[] visited, int position)
        {
            visited[position] = true;
            for (int i = 0; i < verticesCount; i++)
            {
                if (matrix[position, i] == 1 && !visited[i])
                {
                    matrix[position, i] = -1;
                    matrix[i, position] = -1;
                    DepthFirstSearcher_Matrix(matrix, visited, i);
                }
            }
        }

        private UndirectedSparseGraph graph = null;
        private int verticesCount = 0;
        bool[] visited = null;
        /// <summary>
        /// Vertex points by index; position i matches neighbours[i].
        /// </summary>
        private List<Vector3> indicesToNodes = null;
        private List<List<Vector3>> neighbours = null;
        /// <summary>
        /// Index paths pooled from every search; only Init replaces the list, so results of
        /// repeated SearchPaths calls add up.
        /// </summary>
        List<int[]> allPaths = null;
        /// <summary>
        /// Accepted loops, with one interior point for each at the same position in
        /// passTestPathsInPoint.
        /// </summary>
        List<Vector3[]> passTestPaths = null;
        List<Vector3> passTestPathsInPoint = null;

        public List<Vector3[]> Paths { get { return passTestPaths; } }

        public DepthFirstAllPaths()
        {
        }

        /// <summary>
        /// Must run before SearchPaths, which sizes its arrays from verticesCount.
        /// </summary>
        public void Init(UndirectedSparseGraph graph)
        {
            if(graph == null)
            {
                throw new ArgumentNullException();
            }
            this.graph = graph;
            InitializeDataMembers(this.graph);
        }

        public void SearchPaths(Level level)
        {
            // connect[i,j] collects the end points of edge i–j. Scanning i's list adds point j to
            // both cells, and scanning j's list adds point i, so each cell ends up holding both
            // ends.
            List<Vector3>[,] connect = new List<Vector3>[verticesCount, verticesCount];

            int[,] matrix = new int[verticesCount, verticesCount];
            for (int i = 0; i < verticesCount; i++)
            {
                List<Vector3> neighbours = this.neighbours[i];
                for (int j = 0; j < neighbours.Count; j++)
                {
                    int index = GetNodeIndices(neighbours[j]);
                    matrix[i, index] = 1;
                    matrix[index, i] = 1;
                    if (connect[i, index] == null)
                        connect[i, index] = new List<Vector3>();
                    if (connect[index, i] == null)
                        connect[index, i] = new List<Vector3>();
                    connect[i, index].Add(neighbours[j]);
                    connect[index, i].Add(neighbours[j]);
                }
            }

            // Each end of an edge that is new and not yet in allNodes adds that edge once, so
            // every new point is claimed by a single edge. An edge whose two ends are both new is
            // listed twice. Only cells with j >= i are read, so each undirected edge is looked at
            // once.
            List<Vector3> allNodes = new List<Vector3>();
            List<Edge<int>> edges = new List<Edge<int>>();
            for (int i = 0; i < verticesCount; i++)
            {
                for (int j = i; j < verticesCount; j++)
                {
                    if (matrix[i, j] != 1)
                    {
                        continue;
                    }
                    for (int k = connect[i, j].Count - 1; k >= 0; k--)
                    {
                        Vector3 point = connect[i, j][k];
                        if (!IsNewVertex(level, point))
                        {
                            continue;
                        }
                        if (allNodes.ContainsWithEpsilonLower(point))
                        {
                            continue;
                        }
                            
                        edges.Add(new Edge<int>(i, j));
                        allNodes.Add(point);
                        connect[i, j].RemoveAt(k);
                    }
                }
            }

            for (int i = 0; i < visited.Length; i++)
                visited[i] = false;

            //检测时间开销
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();


            //效率验证
            foreach (var edge in edges)
            {
                // Searching between the ends of a chosen edge yields the loops through that edge.
                DepthFirstSearcher(edge.Source, edge.Destination, out List<int[]> allPaths);
                this.allPaths.AddRange(allPaths);
            }

            sw.Stop();

            if (sw.ElapsedMilliseconds > 1000)
                UnityEngine.Debug.Log("DepthFirstSearcher  " + sw.ElapsedMilliseconds);

            // The number of chosen edges caps how many loops are kept.
            HandleAllPaths(edges.Count);
        }

        void InitializeDataMembers(UndirectedSparseGraph graph)
        {
            verticesCount = graph.VerticesCount;
            visited = new bool[verticesCount];
            indicesToNodes = new List<Vector3>(verticesCount);
            neighbours = new List<List<Vector3>>(verticesCount);
            foreach (var node in graph.Vertices)
            {
                neighbours.Add(graph.Neighbours(node));
                indicesToNodes.Add(node);
            }
            allPaths = new List<int[]>(200);
            passTestPaths = new List<Vector3[]>(10);
            passTestPathsInPoint = new List<Vector3>(10);
        }

        /// <summary>
        /// Shoelace area in the x–z plane, summed as a fan of triangles from v[0], with the closing
        /// side implied. Example: (0,0),(2,0),(2,2),(0,2) gives 4 + 4 = 8, and half of that is 4.
        /// Fewer than three points give 0.
        /// </summary>
        float Area(Vector3[] v)
        {
            float value = 0;
            for(int i = 1; i < v.Length - 1; i++)
            {
                value += (v[i].x - v[0].x) * (v[i + 1].z - v[0].z) - (v[i].z - v[0].z) * (v[i + 1].x - v[0].x);
            }
            return Math.Abs(0.5f * value);
        }

        /// <summary>
        /// Returns without adding anything when there are no edges or no paths. Otherwise it always
        /// keeps the smallest loop. Each larger loop is accepted only if it contains no accepted
        /// loop's interior point and no accepted loop contains its interior point, and the loop
        /// stops once pathCount loops are accepted.
        /// </summary>
        void HandleAllPaths(int pathCount)
        {
            if (pathCount <= 0 || allPaths.Count <= 0)
                return;

            List<Vector3[]> allPathsOfVecs = new List<Vector3[]>(allPaths.Count);
            for(int i = 0; i < allPaths.Count; i++)
            {
                allPathsOfVecs.Add(ToVecs(allPaths[i]));
            }
            allPathsOfVecs.Sort((Vector3[] x, Vector3[] y) => {
                return Area(x).CompareTo(Area(y));
            });
            // Interior points are computed once per loop so they are not rebuilt inside the
            // pairwise test.
            List<Vector3> allPathsOfInPoints = new List<Vector3>(allPaths.Count);
            for(int i = 0; i < allPathsOfVecs.Count; i++)
            {
                allPathsOfInPoints.Add(GetInPoint(allPathsOfVecs[i]));
            }
            
            passTestPaths.Add(allPathsOfVecs[0]);
            passTestPathsInPoint.Add(allPathsOfInPoints[0]);
            for (int i = 1; i < allPathsOfVecs.Count && passTestPaths.Count < pathCount; i++)
            {
                bool canUse = true;
                Vector3[] curPath = allPathsOfVecs[i];
                Vector3 curPoint = allPathsOfInPoints[i];
                for (int j = 0; j < passTestPaths.Count; j++)
                {
                    if (curPath.PointInPolygon(passTestPathsInPoint[j], false) || passTestPaths[j].PointInPolygon(curPoint, false))
                    {
                        canUse = false;
                        break;
                    }
                }
                if (canUse)
                {
                    passTestPaths.Add(curPath);
                    passTestPathsInPoint.Add(curPoint);
                    if (passTestPaths.Count >= pathCount)
                        break;
                }
            }
        }

        Vector3[] ToVecs(int[] indexs)
        {
            Vector3[] vecs = new Vector3[indexs.Length];
            for(int i = 0; i < indexs.Length; i++)
            {
                vecs[i] = indicesToNodes[indexs[i]];
            }
            return vecs;
        }

        Vector3 ToVec(int[] indexs, int i)
        {
            return indicesToNodes[indexs[i]];
        }

        /// <summary>
        /// For each run of three consecutive points, skips the run when the second and third points
        /// lie in the same direction from the first (within 0.001). Otherwise it takes their
        /// centroid and stops at the first centroid that passes PointInPolygon. Example:
        /// (0,0,0),(2,0,0),(2,0,2) gives (4/3,0,2/3). If no centroid passes, the last one tried is
        /// returned, or Vector3.zero when every run is collinear.
        /// </summary>
        Vector3 GetInPoint(Vector3[] vecs)
        {
            Vector3 v = Vector3.zero;
            for (int i = 0; i < vecs.Length - 2; i++)
            {
                var d1 = (vecs[i + 1] - vecs[i]).normalized;
                var d2 = (vecs[i + 2] - vecs[i]).normalized;
                if (d1.EqualsWithEpsilonLower(d2, 0.001f))
                    continue;
                v = (vecs[i] + vecs[i + 1] + vecs[i + 2]) / 3;
                if (vecs.PointInPolygon(v, false))
                    break;
            }
            return v;
        }

        /// <summary>
        /// Linear scan that returns the first index matched by EqualsWithEpsilonLower at 0.001, or
        /// -1 when nothing matches.
        /// </summary>
        int GetNodeIndices(Vector3 node)
        {
            for (int i = 0; i < indicesToNodes.Count; i++)
            {
                if (indicesToNodes[i].EqualsWithEpsilonLower(node, 0.001f))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// A point counts as new only if it matches no corner of any room polygon in level.
        /// </summary>
        bool IsNewVertex(Level level, Vector3 v)
        {
            var rooms = level.Rooms;
            foreach (var room in rooms)
            {
                var polygon = room.Polygon;
                foreach(var point in polygon)
                {
                    if (point.EqualsWithEpsilonLower(v, 0.001f))
                        return false;
                }
            }
            return true;
        }
    }
}

/// <summary>
/// Pair of vertex indices; SearchPaths uses it to name an edge whose two ends DepthFirstSearcher
/// joins.
/// </summary>
public class Edge<T>
{
    public T Source;
    public T Destination;

    public Edge(T source, T destination)
    {
        this.Source = source;
        this.Destination = destination;
    }
}

/*
 * Stores an undirected graph whose vertices are Vector3 points, as a dictionary from each point to
 * its list of neighbours. Every edge is written into both endpoints' lists but counted once in
 * edgesCount, and the add and remove methods keep both lists and the count in step. Vertex lookups
 * go through ContainsKeyWithLower and Get rather than the dictionary's own members. Traversals
 * start from firstInsertedNode unless a source is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;

namespace QuateDor.DrataDex.Graphs
{
    public class UndirectedSparseGraph
    {
        public UndirectedSparseGraph()
            : this(10)
        { }

        public UndirectedSparseGraph(uint initialCapacity)
        {
            edgesCount = 0;
            adjacencyList = new Dictionary<Vector3, List<Vector3>>((int)initialCapacity);
        }

        public virtual bool IsDirected
        {
            get { return false; }
        }

        public virtual bool IsWeighted
        {
            get { return false; }
        }

        public virtual int VerticesCount
        {
            get { return adjacencyList.Count; }
        }

        public virtual int EdgesCount
        {
            get { return edgesCount; }
        }

        public virtual List<Vector3> Vertices
        {
            get
            {
                List<Vector3> vertices = new List<Vector3>();
                foreach (var item in adjacencyList.Keys)
                {
                    vertices.Add(item);
                }
                return vertices;
            }
        }

        /// <summary>
        /// Builds a new list on each call with one UnweightedEdge per edge. List.Contains uses
        /// UnweightedEdge.Equals, which matches either direction, so the reversed copy found in the
        /// other endpoint's list is skipped. The cost grows with the square of the edge count.
        /// </summary>
        public virtual List<UnweightedEdge> Edges
        {
            get
            {
                List<UnweightedEdge> Edges = new List<UnweightedEdge>();

                foreach (var kvp in adjacencyList)
                {
                    foreach (Vector3 item in kvp.Value)
                    {
                        UnweightedEdge edge1 = new UnweightedEdge(item, kvp.Key);
                        UnweightedEdge edge2 = new UnweightedEdge(kvp.Key, item);

                        if (Edges.Contains(edge1) || Edges.Contains(edge2))
                        {
                            continue;
                        }
                        Edges.Add(edge2);
                    }
                }
                return Edges;
            }
        }



        /// <summary>
        /// Returns false and changes nothing when either vertex is absent or the edge already
        /// exists in either direction. Otherwise it links both lists and counts the edge once.
        /// </summary>
        public virtual bool AddEdge(Vector3 firstVertex, Vector3 secondVertex)
        {
            if (!adjacencyList.ContainsKeyWithLower(firstVertex) || !adjacencyList.ContainsKeyWithLower(secondVertex))
            {
                return false;
            }

            if (DoesEdgeExist(firstVertex, secondVertex))
            {
                return false;
            }

            adjacencyList.Get(firstVertex).Add(secondVertex);
            adjacencyList.Get(secondVertex).Add(firstVertex);
            ++edgesCount;
            return true;
        }

        /// <summary>
        /// Mirrors AddEdge: returns false when a vertex or the edge is missing, otherwise unlinks
        /// both directions and takes one off the count.
        /// </summary>
        public virtual bool RemoveEdge(Vector3 firstVertex, Vector3 secondVertex)
        {
            if (!adjacencyList.ContainsKeyWithLower(firstVertex) || !adjacencyList.ContainsKeyWithLower(secondVertex))
            {
                return false;
            }

            if (!DoesEdgeExist(firstVertex, secondVertex))
            {
                return false;
            }

            adjacencyList.Get(firstVertex).Remove(secondVertex);
            adjacencyList.Get(secondVertex).Remove(firstVertex);
            --edgesCount;
            return true;
        }

        /// <summary>
        /// Duplicates in the collection are skipped by AddVertex, not rejected; only a null
        /// collection throws.
        /// </summary>
        public virtual void AddVertices(IList<Vector3> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException();
            }

            foreach (Vector3 vertex in collection)
            {
                AddVertex(vertex);
            }
        }

        public virtual bool AddVertex(Vector3 vertex)
        {
            if (adjacencyList.ContainsKeyWithLower(vertex))//提前判断不够保险，需强制改名有难度且存在问题
            {
                return false;
            }

            // The first vertex added to an empty graph becomes the default start for both
            // traversals. This happens again after Clear.
            if (adjacencyList.Count == 0)
            {
                firstInsertedNode = vertex;
            }

            adjacencyList.Add(vertex, new List<Vector3>());
            return true;
        }

        public virtual bool RemoveVertex(Vector3 vertex)
        {
            if (!adjacencyList.ContainsKeyWithLower(vertex))
            {
                return false;
            }

            // Drops the vertex's own list, then strips the vertex from every other list, taking
            // one off edgesCount for each list it appears in, so each incident edge is counted off
            // once.
            if (adjacencyList.Get(vertex).Contains(vertex))
            {
                --edgesCount;
            }
            adjacencyList.Remove(vertex);
            foreach (var adjList in adjacencyList)
            {
                if (adjList.Value.Contains(vertex))
                {
                    adjList.Value.Remove(vertex);
                    --edgesCount;
                }
            }
            if (firstInsertedNode == vertex)
            {
                foreach (var key in adjacencyList.Keys)
                {
                    firstInsertedNode = key;
                    break;
                }
            }
            return true;
        }

        public virtual bool HasEdge(Vector3 firstVertex, Vector3 secondVertex)
        {
            if (!adjacencyList.ContainsKeyWithLower(firstVertex) || !adjacencyList.ContainsKeyWithLower(secondVertex))
            {
                return false;
            }

            // Either direction counts as an edge.
            return adjacencyList.Get(firstVertex).Contains(secondVertex) ||
                adjacencyList.Get(secondVertex).Contains(firstVertex);
        }

        public virtual bool HasVertex(Vector3 vertex)
        {
            return adjacencyList.ContainsKeyWithLower(vertex);
        }

        /// <summary>
        /// Returns null rather than an empty list for an absent vertex, whereas Degree throws
        /// KeyNotFoundException in that case.
        /// </summary>
        public virtual List<Vector3> Neighbours(Vector3 vertex)
        {
            if (!HasVertex(vertex))
            {
                return null;
            }

            return adjacencyList.Get(vertex);
        }

        public virtual int Degree(Vector3 vertex)
        {
            if (!HasVertex(vertex))
            {
                throw new KeyNotFoundException();
            }

            return adjacencyList.Get(vertex).Count;
        }

        /// <summary>
        /// Each vertex adds a line break and then "key: [n1,n2]". The trailing comma of the
        /// neighbour list is trimmed, so a vertex with no neighbours shows as "key: []", and the
        /// whole string begins with a line break.
        /// </summary>
        public virtual string ToReadable()
        {
            string str = string.Empty;
            foreach (var item in adjacencyList)
            {
                string neighs = string.Empty;
                str = string.Format("{0}\r\n{1}: [", str, item.Key);
                foreach (var n in item.Value)
                {
                    neighs = string.Format("{0}{1},", neighs, n);
                }
                if (neighs.Length > 0)
                {
                    neighs = neighs.TrimEnd(new char[] { ',', ' ' });
                }
                str = string.Format("{0}{1}]", str, neighs);
            }
            return str;
        }

        public virtual IEnumerable<Vector3> DepthFirstSearch()
        {
            return DepthFirstSearch(firstInsertedNode);
        }

        /// <summary>
        /// Depth First Search (DFS) algorithm visits all the vertices of this graph.
        /// </summary>
        /// <param name="source">starting vertex</param>
        /// <returns>the Depth first traversal of graph.</returns>
        public virtual IEnumerable<Vector3> DepthFirstSearch(Vector3 source)
        {
            // An empty graph returns an empty list before the source is checked.
            if (VerticesCount == 0)
            {
                return new List<Vector3>();
            }

            if (!HasVertex(source))
            {
                throw new Exception("The specified starting vertex doesn't exist.");
            }

            // A vertex is marked when popped, not when pushed, so it can sit on the stack several
            // times but is emitted only once. Neighbours are pushed in list order, so the last
            // neighbour is visited first. Only vertices reachable from source appear, and
            // visitedVertices.Contains compares points with Vector3.Equals, which needs an exact
            // match.
            List<Vector3> visitedVertices = new List<Vector3>();
            Stack<Vector3> stack = new Stack<Vector3>(VerticesCount);
            List<Vector3> dfs = new List<Vector3>(VerticesCount);
            stack.Push(source);
            while (stack.Count > 0)
            {
                Vector3 vertex = stack.Pop();
                if (!visitedVertices.Contains(vertex))
                {
                    dfs.Add(vertex);
                    visitedVertices.Add(vertex);
                    foreach (Vector3 childVertex in Neighbours(vertex))
                    {
                        if (!visitedVertices.Contains(childVertex))
                        {
                            stack.Push(childVertex);
                        }
                    }
                }
            }
            return dfs;
        }

        public virtual IEnumerable<Vector3> BreadthFirstSearch()
        {
            return BreadthFirstSearch(firstInsertedNode);
        }

        // Breadth first search (BFS) is a traversing algorithm where you should start
        // traversing from a selected node (source or starting node) and traverse the
        // graph layerwise thus exploring the neighbour nodes (nodes which are directly
        // connected to source node). You must then move towards the next-level neighbour
        // nodes.
        // Time Complexity: O(V + E)

        /// <summary>
        /// Breadth First Search (BFS) algorithm visits all the vertices of this graph.
        /// </summary>
        /// <param name="source">starting vertex</param>
        /// <returns>Breadth first traversal of graph</returns>
        public virtual IEnumerable<Vector3> BreadthFirstSearch(Vector3 source)
        {
            if (VerticesCount == 0)
            {
                return new List<Vector3>();
            }

            if (!HasVertex(source))
            {
                throw new Exception("The specified starting vertex doesn't exist.");
            }

            // Vertices are marked when enqueued, so each enters the queue once and appears in bfs
            // in order of its edge distance from source. Unreachable vertices are left out.
            List<Vector3> visitedVertices = new List<Vector3>();
            Queue<Vector3> queue = new Queue<Vector3>(VerticesCount);
            List<Vector3> bfs = new List<Vector3>(VerticesCount);

            bfs.Add(source);
            visitedVertices.Add(source);
            queue.Enqueue(source);

            while (queue.Count > 0)
            {
                Vector3 vertex = queue.Dequeue();
                List<Vector3> neighbors = Neighbours(vertex);

                foreach (var adjacentVertex in neighbors)
                {
                    if (!visitedVertices.Contains(adjacentVertex))
                    {
                        bfs.Add(adjacentVertex);
                        visitedVertices.Add(adjacentVertex);
                        queue.Enqueue(adjacentVertex);
                    }
                }
            }
            return bfs;
        }

        /// <summary>
        /// firstInsertedNode is kept, but AddVertex replaces it with the next vertex added to the
        /// emptied graph.
        /// </summary>
        public virtual void Clear()
        {
            edgesCount = 0;
            adjacencyList.Clear();
        }

        /// <summary>
        /// Both vertices must be present, since Get is called on each; callers check with
        /// ContainsKeyWithLower first.
        /// </summary>
        protected virtual bool DoesEdgeExist(Vector3 vertex1, Vector3 vertex2)
        {
            return adjacencyList.Get(vertex1).Contains(vertex2) || adjacencyList.Get(vertex2).Contains(vertex1);
        }

        #region Protected_Data_Members

        /// <summary>
        /// edgesCount is held apart from adjacencyList and changes only in AddEdge, RemoveEdge,
        /// RemoveVertex and Clear.
        /// </summary>
        protected virtual int edgesCount { get; set; }
        protected virtual Vector3 firstInsertedNode { get; set; }
        protected virtual Dictionary<Vector3, List<Vector3>> adjacencyList { get; set; }

        #endregion
    }
}

/*
 * Finds a point well inside a polygon. It samples the polygon's XZ bounding box on a 0.5 grid and
 * marks the samples inside the polygon with 1. It then searches that 0/1 grid for the largest
 * rectangle of inside cells and returns the centre of the bounding box of that rectangle's sample
 * points. If no inside cell is found, it returns the centre of the polygon's bounds. All work data
 * lives in static fields that each call overwrites, filled in order by CalculateRect, Pre,
 * calc_upper and getMax.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using System.Collections.Generic;
using Poly2Tri;


public class PolygonInRect
{

    /// <summary>
    /// Working grid; after Pre each cell holds how many consecutive inside cells end there along
    /// the second index.
    /// </summary>
    static int[,] matrix = null;
    /// <summary>
    /// Per-cell bound used by getMax to skip cells that cannot beat the best area found so far.
    /// </summary>
    static int[,] upperbound;
    /// <summary>
    /// Grid cells of the best rectangle found, or null when no inside cell exists.
    /// </summary>
    static List<Template2<int>> indexW = null;            //i,j
    /// <summary>
    /// Grid dimensions along x and z, set per call from the bounds size.
    /// </summary>
    static int wCeil, hCeil;
    private const float CEIL_SIZE = 0.5f;
    /// <summary>
    /// Lower stop index for the backward walks in search_left_right; getMax resets it to 0 for each
    /// candidate.
    /// </summary>
    static int checkZero;

    public PolygonInRect()
    {

    }


    /// <summary>
    /// 计算多边形的中心
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static Vector3 CalculateRectInPolygon(Vector3[] polygon)
    {
        // Bounds are taken first; if no rectangle is found these are the values averaged at the
        // end.
        var max = Vector3.zero;
        var min = Vector3.zero;
        polygon.BoundsPoint(out min, out max);
        float width = max.x - min.x;
        float height = max.z - min.z;
        // Truncated cell counts; e.g. width 3.2 gives 6 columns with a step of 3.2 / 6 = 0.533. A
        // width under 0.5 gives 0, so no samples are made, indexW stays null and the bounds centre
        // is returned.
        wCeil = (int)(width / CEIL_SIZE);
        hCeil = (int)(height / CEIL_SIZE);
        Vector3[,] checkPoints = new Vector3[wCeil, hCeil];
        for (int i = 0; i < wCeil; i++)
        {
            for (int j = 0; j < hCeil; j++)
            {
                // Samples start at the corner (min.x, max.z); i steps along +x and j steps along
                // -z, so j = 0 is the top row.
                checkPoints[i, j] = new Vector3(min.x, 0, max.z) + new Vector3(i * width / wCeil, 0, -j * height / hCeil);
            }
        }
        int[,] polygonIndex = new int[wCeil, hCeil];
        for (int i = 0; i < wCeil; i++)
        {
            for (int j = 0; j < hCeil; j++)
            {
                if (polygon.PointInPolygon(checkPoints[i, j], false))
                {
                    polygonIndex[i, j] = 1;
                }
                else
                {
                    polygonIndex[i, j] = 0;
                }
            }
        }
        // Fills indexW with the cells of the largest rectangle found.
        CalculateRect(polygonIndex);
        if (indexW != null)
        {
            List<Vector3> rectPoints = new List<Vector3>();
            foreach (var item in indexW)
            {
                // Skips any index outside the sample grid.
                if (item.v2 >= checkPoints.GetLength(1) || item.v1 >= checkPoints.GetLength(0))
                {
                    continue;
                }
                rectPoints.Add(checkPoints[item.v1, item.v2]);
            }
            // min and max are overwritten with the bounds of the chosen rectangle's sample points.
            rectPoints.ToArray().BoundsPoint(out min, out max);
        }
        // Midpoint of whichever bounds min and max now hold.
        return (max + min) * 0.5f;
    }

    /// <summary>
    /// Copies the inside flags into matrix and resets upperbound, then runs the three steps in
    /// order; each step relies on the previous one.
    /// </summary>
    static void CalculateRect(int[,] rectIndex)
    {
        matrix = new int[wCeil, hCeil];
        for (int i = 0; i < wCeil; i++)
        {
            for (int j = 0; j < hCeil; j++)
            {
                matrix[i, j] = rectIndex[i, j];
            }
        }
        upperbound = new int[wCeil, hCeil];
        Pre();
        calc_upper();
        getMax();
    }

    /// <summary>
    /// Turns each 1 into the length of the run of inside cells ending there along the second index;
    /// e.g. the values 1,1,0,1 become 1,2,0,1.
    /// </summary>
    private static void Pre()
    {
        // Starts at 1 because each cell adds to the value of the cell before it.
        for (int i = 1; i < hCeil; i++)
        {
            for (int j = 0; j < wCeil; j++)
            {
                if (matrix[j, i] == 1 && matrix[j, i - 1] != 0)
                {
                    matrix[j, i] = matrix[j, i - 1] + 1;
                }
            }
        }
    }

    /// <summary>
    /// For a fixed second index, finds each run of nonzero cells along the first index and gives
    /// every cell in the run the sum of the run's values; e.g. a run 2,3,1 gets 6 in each cell.
    /// </summary>
    private static void proc_col(int col)
    {
        for (int i = 0; i < wCeil; i++)
        {
            if (matrix[i, col] == 0) continue;

            int min = 0;
            int j;
            for (j = i; j < wCeil && matrix[j, col] > 0; j++)
            {
                min += matrix[j, col];
            }

            for (int k = i; k < j; k++)
            {
                upperbound[k, col] = min;
            }
            // Skips to the end of the run; the loop's increment then passes the zero cell or the
            // grid edge.
            i = j;
        }
    }

    /// <summary>
    /// Computes the upper bounds for every index of the second dimension.
    /// </summary>
    private static void calc_upper()
    {
        for (int i = 0; i < hCeil; i++)
        {
            proc_col(i);
        }
    }

    /// <summary>
    /// Area of a rectangle through (row, col) whose length is cur_val and whose width grows over
    /// neighbouring rows whose value is at least cur_val. For each counted row it records cells
    /// from col backwards, stopping at a zero, whose index is saved in checkZero.
    /// </summary>
    private static int search_left_right(int row, int col, out List<Template2<int>> indexOfM)
    {
        int height = 1;
        int cur_val = matrix[row, col];
        indexOfM = new List<Template2<int>>(wCeil * hCeil);
        // Records the starting row's cells backwards, stopping above checkZero or at the first
        // zero.
        for (int i = col; i > checkZero; i--)
        {
            if (matrix[row, i] == 0)
            {
                checkZero = i;
                break;
            } 
            indexOfM.Add(new Template2<int>(row, i));
        }
        // Extends toward lower rows until one has a smaller value.
        for (int i = row - 1; i >= 0; i--)
        {
            if (matrix[i, col] < cur_val) break;
            height++;
            for (int j = col; j > checkZero; j--)
            {
                if (matrix[i, j] == 0)
                {
                    checkZero = j;
                    break;
                }
                indexOfM.Add(new Template2<int>(i, j));
            }
        }
        // Extends toward higher rows in the same way.
        for (int i = row + 1; i < wCeil; i++)
        {
            if (matrix[i, col] < cur_val) break;
            height++;
            for (int j = col; j > checkZero; j--)
            {
                if (matrix[i, j] == 0)
                {
                    checkZero = j;
                    break;
                }
                indexOfM.Add(new Template2<int>(i, j));
            }
        }
        // E.g. cur_val 3 with one qualifying row on each side gives height 3 and area 9.
        return height * cur_val;
    }

    /// <summary>
    /// Scans every cell and keeps the cell list of the largest area; indexW stays null when every
    /// cell is zero.
    /// </summary>
    private static void getMax()
    {
        int final_max = 0;
        indexW = null;

        for (int itr_y = 0; itr_y < hCeil; itr_y++)
        {
            for (int itr_x = 0; itr_x < wCeil; itr_x++)
            {
                // Cells that are outside the polygon, or whose upper bound does not exceed the
                // best area so far, are skipped without searching.
                if (matrix[itr_x, itr_y] != 0 && final_max < upperbound[itr_x, itr_y])
                {
                    checkZero = 0;
                    List<Template2<int>> indexOfM;
                    int cur_max = search_left_right(itr_x, itr_y, out indexOfM);
                    if (cur_max > final_max)
                    {
                        indexW = indexOfM;
                        final_max = cur_max;
                    }
                }
            }
        }
    }
}

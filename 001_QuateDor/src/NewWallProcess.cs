/*
 * Builds the 2D outline polygons for new walls from the model's outer and inner side points and
 * stores them in NewWallVertices. For each strip, the outer points are followed by the inner
 * points in reverse, all raised to Config3D.Wall2DY. The first strip's two end points are then
 * clipped onto the first room outer-wall polygon.
 */
using System.Collections.Generic;
using UnityEngine;
using IxdaDor;
using System;

public class NewWallProcess : BaseProcess
{
    private readonly HouseDrawingModel _model = Singleton<HouseDrawingModel>.Instance;

    public NewWallProcess() : base(ProcessEventType.NewWall)
    {
    }

    public override void Process()
    {
        #region 生成拉伸面列表

        List<Vector3[]> outs = _model.OutSingleWallPoints;
        List<Vector3[]> ins = _model.InSingleWallPoints;
        #region 获取最外侧多边形顶点列表，用于裁切
        Vector3[] roomPoints = null;

        // The old result is cleared up front, so the early return below leaves the list empty
        // rather than stale.
        if (_model.NewWallVertices != null)
        {
            _model.NewWallVertices.Clear();
        }

        if (_model.RoomOutWallPoints != null)
        {
            if (_model.RoomOutWallPoints.Count > 0)
            {
                roomPoints = _model.RoomOutWallPoints[0];
            }
        }

        #endregion

        if (outs == null || outs.Count < 1)
        {
            return;
        }
        var newWallVertices = new List<Vector3[]>(outs.Count);
        for (int j = 0; j < outs.Count; j++)
        {
            var posArrFirstSrc = outs[j];
            int posArrFirstSrcLength = posArrFirstSrc.Length;
            // ins[j] is read for every j, so ins needs at least as many entries as outs.
            int posArrSecondSrcLength = ins[j].Length;
            var newPoints =
                new Vector3[posArrFirstSrcLength + posArrSecondSrcLength];
            //创建最终多边形顶点列表
            for (int i = 0; i < posArrFirstSrcLength; i++)
            {
                newPoints[i] = posArrFirstSrc[i] + new Vector3(0, Config3D.Wall2DY);
            }
            // The index reduces to 2*outLen-1-i. With both arrays of length 3, slots 3, 4 and 5
            // take ins[j][2], ins[j][1] and ins[j][0], so the outline comes back along the inner
            // side.
            for (int i = posArrFirstSrcLength; i < newPoints.Length; i++)
            {
                newPoints[i] = ins[j][newPoints.Length - posArrSecondSrcLength - 1 - i + posArrFirstSrcLength] + new Vector3(0, Config3D.Wall2DY);
            }
            //墙体陷入多边形体内部之后，放样会出现异常，所以将首尾端点裁切到最外侧多边形上
            if (j == 0 && roomPoints != null)
            {
                int count = 0;
                // Each edge wraps from the last point to the first. The first and last wall
                // segments are intersected with it, and an end is replaced only if the hit is
                // nearer that end. count rises on every hit, replaced or not, and the loop stops
                // at two.
                for (int i = 0; i < roomPoints.Length; i++)
                {
                    int nextIndex = (i + 1) % roomPoints.Length;
                    bool isIntersect = false;
                    var result = MathMeath.GetIntersection(newPoints[0], newPoints[1], roomPoints[i],
                        roomPoints[nextIndex], ref isIntersect);
                    if (isIntersect)
                    {
                        // Puts the hit back at wall height so the clipped end stays on the
                        // outline's plane.
                        result.y = Config3D.Wall2DY;
                        if (Vector3.Distance(newPoints[0], result) <
                            Vector3.Distance(newPoints[1], result))
                        {
                            newPoints[0] = result;
                        }
                        count++;
                    }
                    result = MathMeath.GetIntersection(newPoints[newPoints.Length - 2], newPoints[newPoints.Length - 1],
                        roomPoints[i], roomPoints[nextIndex], ref isIntersect);
                    if (isIntersect)
                    {
                        result.y = Config3D.Wall2DY;
                        if (Vector3.Distance(newPoints[newPoints.Length - 1], result) <
                            Vector3.Distance(newPoints[newPoints.Length - 2], result))
                        {
                            newPoints[newPoints.Length - 1] = result;
                        }
                        count++;
                    }
                    if (count == 2)
                    {
                        break;
                    }
                }
            }
            
            newWallVertices.Add(newPoints);
        }
        _model.NewWallVertices = newWallVertices;
        #endregion
    }
}

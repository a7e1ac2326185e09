/*
 * Detects a two-finger twist. While two touches are down, CheckAxisRotate samples each finger's
 * path as both fingers move. When either finger lifts, JudgeGesture tests whether a path bent and
 * the samples are cleared. A bend raises RotateAct with true for clockwise and false otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RotateGesture
{
    private List<Vector3> touch1Position = new List<Vector3>(200);
    private List<Vector3> touch2Position = new List<Vector3>(200);
    private int iUpperFingerId = -1;

    public Action<bool> RotateAct;

    public void CheckAxisRotate()
    {
        if (Input.touchCount == 2)
        {
            var iTouchA = Input.GetTouch(0);
            var iTouchB = Input.GetTouch(1);

            Vector2 v2TouchPositionA = iTouchA.position;
            Vector2 v2TouchPositionB = iTouchB.position;
            // Swaps the touches so iTouchA is always the finger that was higher when sampling began,
            // tracked by fingerId, which keeps each list tied to one finger whatever the touch order.
            bool bSwap = touch1Position.Count == 0
                ? v2TouchPositionA.y < v2TouchPositionB.y
                : iTouchA.fingerId != iUpperFingerId;
            if (bSwap)
            {
                var iTmp = iTouchA;
                iTouchA = iTouchB;
                iTouchB = iTmp;
            }
            iUpperFingerId = iTouchA.fingerId;
            if(iTouchA.phase == TouchPhase.Moved && iTouchB.phase == TouchPhase.Moved)
            {
                AddTouchPosition(ref touch1Position, iTouchA.position);
                AddTouchPosition(ref touch2Position, iTouchB.position);
            }

            if (iTouchA.phase == TouchPhase.Ended|| iTouchB.phase == TouchPhase.Ended)
            {
                JudgeGesture();
                touch1Position.Clear();
                touch2Position.Clear();
            }
        }
    }


    /// <summary>
    /// 追加触点值
    /// </summary>
    /// <param name="touchList"></param>
    /// <param name="position"></param>
    private void AddTouchPosition(ref List<Vector3> touchList, Vector3 position)
    {
        if (touchList.Count > 0)
        {
            var iLastPosition = touchList[touchList.Count - 1];
            var v3Distance = position - iLastPosition;
            //超过阀值，加入列表;
            if (Vector3.SqrMagnitude(v3Distance) > 10f)
            {
                touchList.Add(position);
            }
        }
        else
        {
            touchList.Add(position);
        }
    }


    private void JudgeGesture()
    {
        // Needs at least three samples per finger to give distinct first, middle and last points.
        if (touch1Position.Count > 2 && touch2Position.Count > 2)
        {
            float fAngleA = 0f;
            float fAngleB = 0f;
            var A = touch1Position[0];
            var B = touch1Position[(int)(touch1Position.Count * 0.5f)];
            var C = touch1Position[touch1Position.Count - 1];
            // Measures the angle at the middle point: a straight swipe gives about 180 degrees,
            // and a path that turns back gives about 0.
            fAngleA = Vector3.Angle(A - B, C - B);

            var X = touch2Position[0];
            var Y = touch2Position[(int)(touch2Position.Count * 0.5f)];
            var Z = touch2Position[touch2Position.Count - 1];
            fAngleB = Vector3.Angle(X - Y, Z - Y);
            if ((fAngleA < 160f && fAngleA > 20f) || (fAngleB < 160f && fAngleB > 20f))
            {
                // Direction uses only the upper finger's path. For A=(0,0), B=(10,10), C=(20,0),
                // A-B lies at 135 degrees from +x and C-B at 45, so the result is clockwise.
                var fAngleX = Vector3.Angle(Vector3.right, A - B);
                var fAngleY = Vector3.Angle(Vector3.right, C - B);

                bool bClockwise = true;//顺时针
                if (fAngleY > fAngleX)
                {
                    bClockwise = false;
                }
                RotateAct?.Invoke(bClockwise);
                
            }
        }
    }
}

/*
 * Each frame, Update refreshes the static pointer position, per-frame delta and pinch amount from
 * mouse button 0 and the touches. It then steps a small state machine over pressed, dragging and
 * longPressed that fires the callbacks. A press that PointerOverUI finds over the UI at
 * button-down fires no callback until it is released. Scene code reads the statics through
 * GetSingleMove and GetAxisScrollWheel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using QuateDor.ZHouse.Common;

/// <summary>
/// 场景输入（单指或鼠标左键）：按下、抬起、点击（短按未移动）、长按、拖动；按在界面上的那一次按压不发给场景
/// </summary>
public class MYInput : MonoSingleton<MYInput>
{
    private const float LongPressTime = 0.8f;
    private const float DragDistance = 10f;

    public Action click, longPress, down, up, drag, beginDrag, endDrag;

    /// <summary>
    /// 这些名字的界面不算挡住场景
    /// </summary>
    public List<string> ignoreUIName = new List<string>();

    /// <summary>
    /// 按住时本帧指针的移动（像素）
    /// </summary>
    public static Vector2 DeltaPos;

    /// <summary>
    /// 当前这次按压落在界面上
    /// </summary>
    public static bool HitUI;

    /// <summary>
    /// 指针位置（像素）
    /// </summary>
    public static Vector2 PosVector2;

    private static float pinch;
    private bool pressed, dragging, longPressed;
    private float downTime;
    private Vector2 downPos;

    /// <summary>
    /// 缩放量：双指张开的像素数，或鼠标滚轮
    /// </summary>
    public static float GetAxisScrollWheel()
    {
        // The wheel is scaled by 100 to be near the pinch's pixel scale, so a wheel axis value of
        // 0.1 adds 10.
        return pinch + Input.GetAxis("Mouse ScrollWheel") * 100f;
    }

    /// <summary>
    /// 单指拖动的移动量，按在界面上或双指时为零
    /// </summary>
    public static Vector2 GetSingleMove()
    {
        return !HitUI && Input.touchCount < 2 && Input.GetMouseButton(0) ? DeltaPos : Vector2.zero;
    }

    private void Update()
    {
        Vector2 pos = Input.mousePosition;
        // The delta is zero on the press frame, so the first move is not measured from wherever
        // the pointer was before.
        DeltaPos = Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) ? pos - PosVector2 : Vector2.zero;
        PosVector2 = pos;
        pinch = 0;
        if (Input.touchCount >= 2)
        {
            Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
            // This frame's finger distance minus last frame's: fingers 100 px apart that move to
            // 110 px give 10, and closing them gives a negative value.
            pinch = Vector2.Distance(a.position, b.position) - Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
        }
        if (Input.GetMouseButtonDown(0))
        {
            pressed = true;
            dragging = longPressed = false;
            downTime = Time.time;
            downPos = pos;
            HitUI = PointerOverUI(pos);
            if (!HitUI) down?.Invoke();
        }
        // A press over UI stops here on every frame except its release, which still runs the block
        // below so that HitUI is cleared.
        if (!pressed || HitUI && !Input.GetMouseButtonUp(0)) return;
        if (Input.GetMouseButton(0) && Input.touchCount < 2)
        {
            // A drag needs more than 10 px from the press point and cannot begin after a long
            // press. A long press needs 0.8 s without such a drag.
            if (!dragging && !longPressed && Vector2.Distance(pos, downPos) > DragDistance)
            {
                dragging = true;
                beginDrag?.Invoke();
            }
            if (dragging)
            {
                drag?.Invoke();
            }
            else if (!longPressed && Time.time - downTime > LongPressTime)
            {
                longPressed = true;
                longPress?.Invoke();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            pressed = false;
            if (!HitUI)
            {
                if (dragging) endDrag?.Invoke();
                else if (!longPressed) click?.Invoke();
                up?.Invoke();
            }
            HitUI = false;
        }
    }

    private bool PointerOverUI(Vector2 pos)
    {
        if (EventSystem.current == null) return false;
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = pos }, results);
        // Hits on objects named in ignoreUIName do not count, so those overlays let presses reach
        // the scene.
        return results.Exists(r => !ignoreUIName.Contains(r.gameObject.name));
    }
}

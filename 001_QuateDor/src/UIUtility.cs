/*
 * Pointer-over-UI tests at the current mouse position, done either by raycasting through the
 * EventSystem or by checking rectangle containment in screen space. Each test can run a callback
 * on hit and another on miss. GetRaycastResults feeds HitUIName, and AutoHide uses the
 * single-rectangle test with the UIManager camera so that its hide callback runs when the pointer
 * is outside.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using QuateDor;

public static class UIUtility
{



    /// <summary>
    /// Get Raycast RaycastResult
    /// </summary>
    public static void GetRaycastResults(out List<RaycastResult> raycastResults)
    {
        raycastResults = new List<RaycastResult>();
        // Needs EventSystem.current to be set; the event is built fresh from the mouse position on
        // every call.
        PointerEventData eventData = new PointerEventData(EventSystem.current)
        {
            pressPosition = Input.mousePosition,
            position = Input.mousePosition
        };
        // RaycastAll sorts the hits front to back, so the loop in HitUIName checks the topmost
        // element first.
        EventSystem.current.RaycastAll(eventData, raycastResults);
    }

    /// <summary>
    /// Hit UI，获得UI的名字
    /// Action:真则执行trueAction，假则执行falseAction
    /// </summary>
    public static GameObject HitUIName(string uiName, Action trueAction, Action falseAction)
    {
        List<RaycastResult> raycastResults;
        GetRaycastResults(out raycastResults);
        int hitTargetUI = 0;
        for (int i = 0; i < raycastResults.Count; ++i)
        {
            // Matches when the parent's name equals uiName exactly or the object's own name
            // contains it, case-sensitively; e.g. "Panel" matches "PanelBg" or any child of
            // "Panel".
            if (!(raycastResults[i].gameObject.transform.parent.name == uiName || raycastResults[i].gameObject.name.Contains(uiName)))
                continue;

            hitTargetUI++;
            if (trueAction != null)
                trueAction();

            // Returns on the first match, so trueAction runs at most once and hitTargetUI never
            // exceeds one.
            return raycastResults[i].gameObject;
        }

        if (hitTargetUI == 0 && falseAction != null)
        {
            falseAction();
        }

        return null;
    }

    /// <summary>
    /// Hit UI Rectangle by Input.MousePosition，Action hit/noHit
    /// </summary>
    public static bool IsHitUIRect(RectTransform ui, Camera uiCamera, Action trueAction = null, Action falseAction = null)
    {

        // For a Screen Space Overlay canvas uiCamera should be null; otherwise it is the camera
        // that renders the canvas.
        if (RectTransformUtility.RectangleContainsScreenPoint(ui, Input.mousePosition, uiCamera))
        {
            if (trueAction != null)
                trueAction();
            return true;
        }
        if (falseAction != null)
            falseAction();

        return false;
    }



    /// <summary>
    /// Hit the List's RectTransform Rectangle by Input.MousePosition，Action hit/noHit
    /// </summary>
    public static bool IsHitUIRect(List<RectTransform> ui, Camera uiCamera, Action trueAction, Action falseAction)
    {
        // The first rectangle that contains the pointer wins; an empty list always counts as a
        // miss.
        foreach (var rt in ui)
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(rt, Input.mousePosition, uiCamera))
            {
                if (trueAction != null)
                    trueAction();

                return true;
            }
        }

        // A miss runs falseAction only while the EventSystem has no selected object, so focusing
        // any selectable suppresses it.
        if (falseAction != null && EventSystem.current.currentSelectedGameObject == null)
            falseAction();

        return false;
    }






    /// <summary>
    /// 自动关闭回调
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="hideAction"></param>
    public static void AutoHide(RectTransform ui, System.Action hideAction = null)
    {
        // Returns silently without a UIManager; Unity's bool check also treats a destroyed
        // instance as missing.
        if (!UIManager.Instance) return;
        IsHitUIRect(ui, UIManager.Instance.UICamera, null, hideAction);
    }

}

/*
 * Animates a switch between two cameras by moving a separate camera, anim, from the source
 * camera's pose and projection to the target camera's, then handing rendering to the target.
 * Execute copies the target's settings into anim and puts anim at the source pose. It disables the
 * source and starts DOTween tweens: one per differing projection-matrix element, one for rotation
 * and, in the ViewMode overload, one for position. The executing flag blocks overlapping calls
 * until the last tween's completion callback clears it. OnComplete is cleared after an animated
 * switch but left set when the early-return path fires it.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuateDor.ZHouse.Models;

/// <summary>
/// 切换2D 3D的动画
/// </summary>
public class CameraAnimation
{
    /// <summary>
    /// Invoked by every Execute call that gets past the executing guard, even when no animation
    /// follows.
    /// </summary>
    public Action OnStart;
    public Action OnComplete;

    private bool executing = false;
    private Camera anim;
    public float animationTime = 1f;
    public CameraAnimation(Camera anim)
    {
        this.anim = anim;
    }
    /// <summary>
    /// Read-write, so callers can reset it; clearing it while tweens run lets a second Execute
    /// start alongside them.
    /// </summary>
    public bool Executing {
        get { return executing; }
        set { executing = value; }
    }
    public void Execute(Camera from, Camera to)
    {
        if (executing)
            return;

        if (OnStart != null)
        {
            OnStart();
        }

        // Only position is compared: equal positions skip all animation even if rotation or
        // projection differ. OnComplete fires but is not cleared, and executing stays false.
        if (from.transform.position == to.transform.position)
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
            return;
        }

        executing = true;
        // CopyFrom runs first so anim takes every target setting, then the pose is overwritten
        // with the source's so the first animated frame matches what the source showed.
        anim.CopyFrom(to);
        anim.transform.position = from.transform.position;
        anim.transform.rotation = from.transform.rotation;
        anim.orthographic = false;
        from.enabled = false;
        anim.enabled = true;

        // Matrix4x4 is a struct, so animM is a private copy. Each element tween writes only its
        // own index into it and reassigns the whole matrix. Elements that EqualsWithEpsilonLower
        // treats as equal are not tweened and keep the source value.
        Matrix4x4 fromM = from.projectionMatrix;
        Matrix4x4 toM = to.projectionMatrix;
        Matrix4x4 animM = fromM;
        bool[] animComplete = new bool[16];

        for (int i = 0; i < 16; ++i)
        {
            int index = i;
            if (!fromM[index].EqualsWithEpsilonLower(toM[index]))
            {
                DOTween.To(v =>
                {
                    animM[index] = v;
                    anim.projectionMatrix = animM;
                }, fromM[index], toM[index], animationTime).OnComplete(() =>
                {
                    animComplete[index] = true;
                });
            }
        }
        // All tweens share animationTime. This callback ends the switch: it snaps anim to the
        // exact target matrix, then disables anim. It activates and enables the target, runs
        // OnComplete once and clears it, then releases executing.
        anim.transform.DORotate(to.transform.eulerAngles,animationTime,RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
       {
           anim.projectionMatrix = to.projectionMatrix;
           anim.enabled = false;
           if (!to.gameObject.activeSelf)
           {
               to.gameObject.SetActive(true);
           }
           to.enabled = true;
           if (OnComplete != null)
           {
               OnComplete();
           }
           OnComplete = null;
           executing = false;

       });
    }
    public void Execute(Camera from, Camera to, ViewMode fromModel, ViewMode tomodel)
    {
        if (executing)
        {
            return;
        }
        if (OnStart != null)
        {
            OnStart();
        }
        if (from.transform.position == to.transform.position)
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
            return;
        }
        executing = true;
        anim.CopyFrom(to);
        //开始时的镜头避免镜头突变（位置调换）
        anim.transform.position = from.transform.position;
        anim.transform.rotation = from.transform.rotation;
        anim.orthographic = false;
        from.enabled = false;
        anim.enabled = true;


        Matrix4x4 fromM = from.projectionMatrix;
        Matrix4x4 toM = to.projectionMatrix;//=对应的时漫游还是三维矩阵计算
        
        Matrix4x4 animM = fromM;
        bool[] animComplete = new bool[16];

        for (int i = 0; i < 16; ++i)
        {
            int index = i;
            if (!fromM[index].EqualsWithEpsilonLower(toM[index]))
            {
                DOTween.To(v =>
                {
                    animM[index] = v;
                    anim.projectionMatrix = animM;
                }, fromM[index], toM[index], animationTime).OnComplete(() =>
                {
                    animComplete[index] = true;
                });
            }
        }
        // Position moves only when switching to PlayerCamera or from PlayerCamera to View3D. For
        // example, View3D to View3D only rotates anim in place, then cuts to the target camera.
        if (tomodel==ViewMode.PlayerCamera||(tomodel==ViewMode.View3D&&fromModel==ViewMode.PlayerCamera))
        {
            //只有是相机返回或是向相机切换时，会移动镜头位置
            anim.transform.DORotate(to.transform.eulerAngles, animationTime, RotateMode.Fast).SetEase(Ease.Linear);
            // The rotation tween above has no callback, so completion hangs on this move tween of
            // equal length.
            anim.transform.DOMove(to.transform.position, animationTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                anim.projectionMatrix = to.projectionMatrix;
                anim.enabled = false;
                if (!to.gameObject.activeSelf)
                {
                    to.gameObject.SetActive(true);
                }
                to.enabled = true;
                if (OnComplete != null)
                {
                    OnComplete();
                }
                OnComplete = null;
                executing = false;
                // Entering the player camera enables both little-map cameras, the player UI, the
                // little map and 3D sizes, and turns lights off through SetLightState(false).
                if (tomodel == ViewMode.PlayerCamera)
                {
                    UIWalkControl.SetPlayerSpeed();
                    Singleton<HouseDriver>.Instance.CMgr.LittleMapCamera.enabled = true;
                    Singleton<HouseDriver>.Instance.CMgr.LittleMapCameraFroAllRoom.enabled = true;
                    UIManager.Instance.ResetPlayerControlUI(true, ViewMode.PlayerCamera);
                    LittleMap.Instance.ShowLittleMap(true);
                    Singleton<HouseDriver>.Instance.HMgr.Show3DSize(true);
                    Singleton<LightManager>.Instance.SetLightState(false);

                }
                else
                {
                    LightAddManageUI.instance.ResetUIState();
                    Singleton<HouseDriver>.Instance.HMgr.Show3DSize(false);
                    if (Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot != null)
                    {
                        Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot.layer = LayerMask.NameToLayer("LittleMap");
                    }
                }

                
            });
        }
        else
        {
            
            // In this branch, 3D sizes are hidden at the start of the animation, not when it
            // completes.
            Singleton<HouseDriver>.Instance.HMgr.Show3DSize(false);
            anim.transform.DORotate(to.transform.eulerAngles, animationTime, RotateMode.Fast).SetEase(Ease.Linear).OnComplete(() =>
            {
                LightAddManageUI.instance.ResetUIState();
                anim.projectionMatrix = to.projectionMatrix;
                anim.enabled = false;
                if (!to.gameObject.activeSelf)
                {
                    to.gameObject.SetActive(true);
                }
                to.enabled = true;
                if (OnComplete != null)
                {
                    OnComplete();
                }
                OnComplete = null;
                executing = false;


                // TopPlaneLightUseRoot is put on the "LittleMap" layer whenever it exists.
                if (Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot != null)
                {
                    //无论是lightlist为空还是不为空都可以统一把topLight设置为让俯视图看的到
                    Singleton<CreateTopPolygonByPoly2T>.Instance.TopPlaneLightUseRoot.layer = LayerMask.NameToLayer("LittleMap");
                }
            });

        }
        

    }

}

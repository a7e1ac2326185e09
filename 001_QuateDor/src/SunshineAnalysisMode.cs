/*
 * PreShow builds the 3D model in sunshine-analysis view and hides the plan UI. Show then turns
 * wall rendering on, saves the directional light's rotation and attaches a SunLightScript to the
 * light. Hide, also reached through OnRelease, removes the script, restores the rotation, clears
 * the model and turns wall rendering off.
 */
using UnityEngine;

/// <summary>
/// 日照分析：生成户型模型，平行光按户型朝向与时刻模拟太阳方向，隐藏平面界面
/// </summary>
public class SunshineAnalysisMode : IMode
{
    private SunLightScript sun;
    private Quaternion lightRotation;

    public void OnStart()
    {
    }

    public void OnUpdate()
    {
    }

    public void OnLateUpdate()
    {
    }

    public void OnRelease()
    {
        Hide();
    }

    public void PreShow()
    {
        Singleton<ThreeDCreator>.Instance.CreateModelMode = ViewMode.SunshineAnalysis;
        Singleton<ThreeDCreator>.Instance.Execute(true);
        UIManager.Instance.SetSunshineAnalysis();
        StaticPointUI.Instance.Show(false);
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
    }

    public void Show()
    {
        Singleton<HouseDriver>.Instance.WMgr.Renderer(true);
        // The rotation is saved here so that Hide can put the light back after the sun script has
        // run.
        lightRotation = Global3D.DirectionLight.rotation;
        sun = Global3D.DirectionLight.gameObject.AddComponent<SunLightScript>();
        sun.SunLight = Global3D.DirectionLight.gameObject;
    }

    public void Hide()
    {
        // sun is null when Show never ran or Hide already ran, so a repeated Hide restores nothing
        // and clears nothing.
        if (sun == null) return;
        Object.DestroyImmediate(sun);
        sun = null;
        Global3D.DirectionLight.rotation = lightRotation;
        Singleton<ThreeDCreator>.Instance.Clear();
        Singleton<HouseDriver>.Instance.WMgr.Renderer(false);
    }
}

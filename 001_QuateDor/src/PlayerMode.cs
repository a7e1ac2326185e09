/*
 * Switches the design view into the first-person walkthrough and back out of it. PreShow sets the
 * player-camera mode before ThreeDCreator.Execute(true) builds the 3D scene, hides the drawing
 * tip, the point UI and the draw panel, and shows the labels. Hide clears what ThreeDCreator
 * created and stops wall rendering. The empty hooks are virtual so subclasses can add to them.
 */
using UnityEngine;
using QuateDor.ZHouse;

public class PlayerMode : IMode
{
    public virtual void OnStart() { }
    public virtual void OnUpdate() { }
    public virtual void OnLateUpdate() { }
    public virtual void OnRelease() { }

    public virtual void PreShow()
    {
        #region PlayerMode
        // Set before Execute, so the build runs with the player-camera mode already in place.
        Singleton<ThreeDCreator>.Instance.CreateModelMode = ViewMode.PlayerCamera;
        CopyFigure.Instance.DisappearDrawTip();
        Singleton<ThreeDCreator>.Instance.Execute(true);
        StaticPointUI.Instance.Show(false);
        UIManager.Instance.DrawUI.gameObject.SetActive(false);
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(true);
        #endregion
    }

    public virtual void Show()
    {
    }

    public virtual void Hide()
    {
        Singleton<ThreeDCreator>.Instance.Clear();
        Singleton<HouseDriver>.Instance.WMgr.Renderer(false);

    }
}

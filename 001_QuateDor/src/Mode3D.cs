/// <summary>
/// 三维鸟瞰：生成户型模型，相机绕户型旋转，点击选中家具
/// </summary>
public class Mode3D : IMode
{
    private SelectHelper selectHelper;
    /// <summary>
    /// The click handler in place before Show, which Hide restores.
    /// </summary>
    private System.Action lastClick;

    public void OnStart()
    {
        selectHelper = new SelectHelper();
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
        // PreShow builds the 3D model and hides the drawing UI, static points, selection and
        // labels before Show turns rendering on.
        Singleton<ThreeDCreator>.Instance.CreateModelMode = ViewMode.View3D;
        Singleton<ThreeDCreator>.Instance.Execute(true);
        UIManager.Instance.DrawUI.gameObject.SetActive(false);
        StaticPointUI.Instance.Show(false);
        SelectHelper.CanSelect = false;
        Singleton<HouseDriver>.Instance.HMgr.ShowLabel(false);
    }

    public void Show()
    {
        Singleton<HouseDriver>.Instance.WMgr.Renderer(true);
        Singleton<HouseDriver>.Instance.HMgr.ShowFurniture3D(true);
        lastClick = MYInput.Instance.click;
        // Show replaces the click callback rather than adding to it, so only 3D selection runs
        // while the mode is shown.
        MYInput.Instance.click = selectHelper.CheckSelect3D;
    }

    public void Hide()
    {
        // The old handler is restored only if the click is still this mode's handler, so a handler
        // another mode set in the meantime is kept.
        if (MYInput.Instance.click == (System.Action)selectHelper.CheckSelect3D)
        {
            MYInput.Instance.click = lastClick;
        }
        SelectHelper.DeCheckSelect3D();
        Singleton<ThreeDCreator>.Instance.Clear();
        Singleton<HouseDriver>.Instance.WMgr.Renderer(false);
    }
}

/*
 * Controllers for two window kinds built on DoorAndWindowController. Each creates its own view on
 * the first InitView and lists the Config3D.WINDOW_BASE_PARAMS fields. It reports length, margin,
 * width, height and floor distance, with sizes taken as absolute values. Floor-distance and
 * table-board offsets are applied straight to the model; only the floor distance also recomputes
 * the centre and refreshes the view.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;
using QuateDor.ZHouse.Models.Interface;
public class WindowBaseController : DoorAndWindowController, IOffsetDistance2Floor, IOffsetTableBorad
{

    private Vector3[] drawBound ;

    public WindowBaseController():base()
    {
        
    }
    public WindowBase WindowBase{
        get{
            return boundComponent as WindowBase;
        }
    }
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            boundComponentView = new WindowBaseView(WindowBase);
        }
    }
    
    public override string[] EditParams
    {
        get
        {
            return Config3D.WINDOW_BASE_PARAMS;
        }
    }

    /// <summary>
    /// Sizes go through Abs before rounding, so a size of -80 reports as 80.
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            return new int[]{
                boundComponent.Size.x.Abs().Round2Int(),
                MarginCtrl.margins[0].distance.Round2Int(),
                boundComponent.Size.z.Abs().Round2Int(),
                boundComponent.Size.y.Abs().Round2Int(),
                WindowBase.Distance2Floor.Round2Int()
            };
        }
        set{}
    }

    public void OffsetDistance2Floor(float offset)
    {
        // The centre is recomputed after the distance changes so the refreshed view uses it.
        WindowBase.Distance2Floor += offset;
        WindowBase.CenterOffset();
        boundComponentView.Refresh();
    }

    public void OffsetTableBorad(float offset)
    {
        // Only the stored value changes; no centre update or view refresh follows.
        WindowBase.TableBorad += offset;
    }
}


public class WindowShadesController : DoorAndWindowController, IOffsetDistance2Floor, IOffsetTableBorad
{

    private Vector3[] drawBound ;

    public WindowShadesController():base()
    {
        
    }
    public WindowShades WindowShades{
        get{
            return boundComponent as WindowShades;
        }
    }
    public override void InitView()
    {
        if (boundComponentView == null)
        {
            // WindowShades is shown with SlidingWindowView.
            boundComponentView = new SlidingWindowView(WindowShades);
        }
    }
    
    public override string[] EditParams
    {
        get
        {
            return Config3D.WINDOW_BASE_PARAMS;
        }
    }

    /// <summary>
    /// Same five values as WindowBaseController, with the floor distance read from WindowShades.
    /// </summary>
    public override int[] EditParamsValue
    {
        get
        {
            return new int[]{
                boundComponent.Size.x.Abs().Round2Int(),
                MarginCtrl.margins[0].distance.Round2Int(),
                boundComponent.Size.z.Abs().Round2Int(),
                boundComponent.Size.y.Abs().Round2Int(),
                WindowShades.Distance2Floor.Round2Int()
            };
        }
        set{}
    }

    public void OffsetDistance2Floor(float offset)
    {
        WindowShades.Distance2Floor += offset;
        WindowShades.CenterOffset();
        boundComponentView.Refresh();
        
    }

    public void OffsetTableBorad(float offset)
    {
        WindowShades.TableBorad += offset;
    }
}

/*
 * Draws one wall in the plan as a pooled two-point line and a size label, both keyed by the wall
 * id. The constructor creates the line under WallManager.wall2D and the label through SizeHelper.
 * To2DRenderer and To3DRenderer set the line's two ends with a mode-specific height offset,
 * Update2DSize refreshes the label, and the colour setters swap the line material. Debug helpers
 * show inner and outer wall lengths in labels cached by id. Release returns the line to the pool
 * and destroys the SizeHelper label only if the line is still present.
 */
using Dest.Math;
using SVGImporter;
using UnityEngine;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Utils;
using UnityEngine.UI;

public class WallBaseView
{
    /// <summary>
    /// Key for the SizeHelper label and the debug text cache; every label of this wall is found
    /// through it.
    /// </summary>
    private string id;
    private LineRenderer line;
    private Text currentWallSize;
    private Text inWallSizeForDebug;
    private Text outWallSizeForDebug;

    public WallBaseView(string id)
    {
        this.id = id;
        CreateLine();
        Create2DSize();
    }
    public void Release()
    {
        // line is nulled after pooling, so a second call skips both the pooling and the label
        // removal.
        if(line!=null&&line.gameObject)
        {
            ResourcesHelper.Instance.ReturnObjectToPool(line.gameObject);
            line = null;

            SizeHelper.Destroy(id);
        }
    }

    public void To2DRenderer(Vector3 v1,Vector3 v2)
    {
        if (line)
        {
            // The model endpoints raised by Config3D.Wall2DY; To3DRenderer differs only by using
            // Wall3DY.
            line.SetPosition(0, v1 + new Vector3(0, Config3D.Wall2DY, 0));
            line.SetPosition(1, v2+ new Vector3(0, Config3D.Wall2DY, 0));
        }
    }

    public void To3DRenderer(Vector3 v1, Vector3 v2)
    {
        if (line)
        {
            line.SetPosition(0, v1 + new Vector3(0, Config3D.Wall3DY, 0));
            line.SetPosition(1, v2 + new Vector3(0, Config3D.Wall3DY, 0));
        }
    }

    public void OnDrawGizmos()
    {
        
    }
    public void SetDrawingColor()
    {
        // line must be non-null, so both material setters work only before Release.
        line.material = ResourcesHelper.Instance.DrawingWallMat();
    }
    public void SetDrawDoneColor()
    {
        line.material = ResourcesHelper.Instance.DrawDoneWallMat();
    }

    private void CreateLine()
    {
        // A 0.02-wide open line on the Default layer under WallManager.wall2D, with both points at
        // the origin until To2DRenderer or To3DRenderer sets them.
        line = ResourcesHelper.Instance.GetLineRenderer();
        line.gameObject.transform.name = "drawwallline";
        line.startWidth = line.endWidth = 0.02f;
        line.gameObject.layer = LayerMask.NameToLayer("Default");
        line.loop = false;
        line.transform.SetParent(WallManager.wall2D);
        line.positionCount = 2;
        line.SetPositions(new Vector3[2]);
        line.enabled = true;
    }
    public void Create2DSize()
    {
        // Both label ends start at the origin with offset -SizeOffset, and the label is shown at
        // once.
        currentWallSize = SizeHelper.Create(id, Vector3.zero, Vector3.zero, -Config3D.SizeOffset, false);
        currentWallSize.gameObject.layer = LayerMask.NameToLayer("2D");
        currentWallSize.fontSize = Config3D.FONT_SIZE;
        Show2DSize(true);
    }
    public void Update2DSize(Vector3 v1, Vector3 v2, int wallLength)
    {
        if (currentWallSize)
        {
            // Runs only while the label exists and passes wallLength and an empty string to
            // SizeHelper under this wall's id.
            SizeHelper.Update(id, v1, v2, wallLength, string.Empty);
        }
    }
   

    public void ShowInWallSizeForDebug(Vector3 v1, Vector3 v2)
    {
        // The cache key id + "_inwall" gives one reusable label per wall; a missing entry creates
        // and caches a new label.
        string txtName = id + "_inwall";
        if (UIDebugHepler.GetTextCacheById(txtName) == null)
        {
            inWallSizeForDebug = Singleton<TemplateUI>.Instance.NewNumberLabel();
            UIDebugHepler.SetTextCacheById(txtName, inWallSizeForDebug);
        }
        else
        {
            inWallSizeForDebug = UIDebugHepler.GetTextCacheById(txtName);
        }

        // Text is the endpoint distance passed through MathUtils.Round2Int; points 3 apart on one
        // axis and 4 on another give 5.
        string txt = MathUtils.Round2Int(Vector3.Distance(v1, v2)).ToString();
        inWallSizeForDebug.transform.localRotation = Quaternion.identity;
        // The label is named with the bare id, not with the cache key.
        inWallSizeForDebug.name = id;
        inWallSizeForDebug.text = txt;
        inWallSizeForDebug.color = Config3D.DrawingColor;
        inWallSizeForDebug.enabled = true;
        inWallSizeForDebug.fontSize = Config3D.FONT_SIZE;

        float offset = 0.4f;
        // Placed at the segment centre with offset 0.4 as seen from the 2D camera.
        SizeHelper.SetUIOnCenterOffset(inWallSizeForDebug.rectTransform, HouseDriver.Instance.CMgr.Camera2D, v1, v2, offset);
    }

    public void ShowOutWallSizeForDebug(Vector3 v1, Vector3 v2)
    {
        // Separate cache key id + "_outwall", so the inner and outer labels never share one Text.
        string txtName = id + "_outwall";
        if (UIDebugHepler.GetTextCacheById(txtName) == null)
        {
            outWallSizeForDebug = Singleton<TemplateUI>.Instance.NewNumberLabel();
            UIDebugHepler.SetTextCacheById(txtName, outWallSizeForDebug);
        }
        else
        {
            outWallSizeForDebug = UIDebugHepler.GetTextCacheById(txtName);
        }

        string txt = MathUtils.Round2Int(Vector3.Distance(v1, v2)).ToString();
        outWallSizeForDebug.transform.localRotation = Quaternion.identity;
        outWallSizeForDebug.name = id;
        outWallSizeForDebug.text = txt;
        outWallSizeForDebug.color = Config3D.DrawingColor;
        outWallSizeForDebug.enabled = true;
        outWallSizeForDebug.fontSize = Config3D.FONT_SIZE;

        float offset = 0.4f;
        SizeHelper.SetUIOnCenterOffset(outWallSizeForDebug.rectTransform, HouseDriver.Instance.CMgr.Camera2D, v1, v2, offset);
    }

    public void Show2DSize(bool isShow)
    {
        if (currentWallSize != null)
        {
            currentWallSize.enabled = isShow;
        }
    }
}

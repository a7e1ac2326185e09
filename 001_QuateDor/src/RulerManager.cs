/*
 * Owns two peak markers and five LineRenderers for alignment guides and the line between the
 * peaks. It also turns a distance entered in CopyFigure into a scale factor. Awake sets the
 * singleton, finds the peaks and builds the lines, so they exist before Start hides them and
 * before Peak3DCtrl draws them. Update measures the distance between the peaks every frame, and
 * GetScale divides by it. Peak3DCtrl calls SetLinePosition and SetFullLine while a peak is
 * dragged. UpdatePeakPos rescales the figure through CopyFigure, puts both peaks back at their
 * Start positions and redraws the lines there.
 */
using UIControl;
using UnityEngine;

public class RulerManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their own Start onward.
    /// </summary>
    public static RulerManager Instance;
    private GameObject peak1;
    private GameObject peak2;

    private Vector3 peak1Pos;
    private Vector3 peak2Pos;

    private float inputDistance; //输入距离
    private float realDistance; //实际距离

    private LineRenderer alignXLine;
    private LineRenderer alignZLine;
    private LineRenderer alignTLine;
    private LineRenderer alignFLine;
    private LineRenderer alignNLine;
    void Awake()
    {
        Instance = this;
        peak1 = transform.Find("peak/peak1").gameObject;
        peak2 = transform.Find("peak/peak2").gameObject;
        CreatLine();
    }

    void Start()
    {
        // Start positions are recorded once; ResetPeakPos always returns to them.
        peak1Pos = peak1.transform.position;
        peak2Pos = peak2.transform.position;
        Instance.IsShowAlignLine(false);
    }

    public void ResetPeakPos()
    {
        peak1.transform.position = peak1Pos;
        peak2.transform.position = peak2Pos;
    }

    public float GetScale()
    {
        inputDistance = CopyFigure.Instance.GetInputDistance();
        // Example: input 1250 and a real distance of 2 give (1250+250)/2000=0.75. A real distance
        // of 0 makes the float division return infinity.
        float tscale = (inputDistance+250) / (realDistance * 1000);
        Debug.Log(realDistance);
        return tscale;
    }

    public void UpdatePeakPos()
    {
        // CopyFigure rescales before the peaks move back, so anything it reads from the peaks
        // still sees their dragged positions.
        CopyFigure.Instance.SetFigureScale();
        ResetPeakPos();
        SetLinePosition(peak1Pos, peak2Pos, LineDirection.Horezontal);
        SetFullLine(peak1Pos, peak2Pos);
    }



    public void CreatLine()
    {
        // The X, Z, T and N guides share this material at width 0.02; the full line uses its own
        // material at 0.03. Each line has two points.
        Material peakLineMat = Singleton<ResourcesHelper>.Instance.PeakAlignLine();

        alignXLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignXLine.endWidth = alignXLine.startWidth = 0.02f;
        alignXLine.material = peakLineMat;
        alignXLine.positionCount = 2;

        alignZLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignZLine.endWidth = alignZLine.startWidth = 0.02f;
        alignZLine.material = peakLineMat;
        alignZLine.positionCount = 2;

        alignTLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignTLine.endWidth = alignTLine.startWidth = 0.02f;
        alignTLine.material = peakLineMat;
        alignTLine.positionCount = 2;

        Material fullLineMat = Singleton<ResourcesHelper>.Instance.PeakLineMat();

        alignFLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignFLine.endWidth = alignFLine.startWidth = 0.03f;
        alignFLine.material = fullLineMat;
        alignFLine.positionCount = 2;

        alignNLine = Singleton<ResourcesHelper>.Instance.GetLineRenderer();
        alignNLine.endWidth = alignNLine.startWidth = 0.02f;
        alignNLine.material = peakLineMat;
        alignNLine.positionCount = 2;
    }
    /// <summary>
    /// Sets the line position.
    /// tpos:拖拽的点 ; string direction 拖拽点的水平与垂直方向
    /// </summary>
    /// <param name="tpos">Tpos.</param>
    /// <param name="tpos2">Tpos2.</param>
    /// <param name="direction">Direction.</param>
    public void SetLinePosition(Vector3 tpos, Vector3 tpos2, LineDirection direction)
    {
        // Each guide is a 200-unit segment at height 0.5, parallel to one axis. Horizontal marks
        // both x values and the shared z. Vertical marks the shared x and both z values. Any other
        // direction marks both x and both z, using the N line. The first two cases do not touch
        // the N line, so it keeps its last state.
        if (direction == LineDirection.Horezontal)
        {

            if (!alignXLine.enabled)
                alignXLine.enabled = true;

            alignXLine.SetPosition(0, new Vector3(tpos.x, 0.5f, -100f));
            alignXLine.SetPosition(1, new Vector3(tpos.x, 0.5f, 100f));

            if (!alignTLine.enabled)
                alignTLine.enabled = true;

            alignTLine.SetPosition(0, new Vector3(tpos2.x, 0.5f, -100f));
            alignTLine.SetPosition(1, new Vector3(tpos2.x, 0.5f, 100f));

            if (!alignZLine.enabled)
                alignZLine.enabled = true;

            alignZLine.SetPosition(0, new Vector3(-100f, 0.5f, tpos2.z));
            alignZLine.SetPosition(1, new Vector3(100f, 0.5f, tpos2.z));
        }
        else if (direction == LineDirection.Vertical)
        {

            if (!alignXLine.enabled)
                alignXLine.enabled = true;

            alignXLine.SetPosition(0, new Vector3(tpos2.x, 0.5f, -100f));
            alignXLine.SetPosition(1, new Vector3(tpos2.x, 0.5f, 100f));

            if (!alignZLine.enabled)
                alignZLine.enabled = true;

            alignZLine.SetPosition(0, new Vector3(-100f, 0.5f, tpos.z));
            alignZLine.SetPosition(1, new Vector3(100f, 0.5f, tpos.z));

            if (!alignTLine.enabled)
                alignTLine.enabled = true;

            alignTLine.SetPosition(0, new Vector3(-100f, 0.5f, tpos2.z));
            alignTLine.SetPosition(1, new Vector3(100f, 0.5f, tpos2.z));
        }
        else
        {
            if (!alignXLine.enabled)
                alignXLine.enabled = true;

            alignXLine.SetPosition(0, new Vector3(tpos.x, 0.5f, -100f));
            alignXLine.SetPosition(1, new Vector3(tpos.x, 0.5f, 100f));

            if (!alignTLine.enabled)
                alignTLine.enabled = true;

            alignTLine.SetPosition(0, new Vector3(tpos2.x, 0.5f, -100f));
            alignTLine.SetPosition(1, new Vector3(tpos2.x, 0.5f, 100f));

            if (!alignZLine.enabled)
                alignZLine.enabled = true;

            alignZLine.SetPosition(0, new Vector3(-100f, 0.5f, tpos.z));
            alignZLine.SetPosition(1, new Vector3(100f, 0.5f, tpos.z));

            if (!alignNLine.enabled)
                alignNLine.enabled = true;

            alignNLine.SetPosition(0, new Vector3(-100f, 0.5f, tpos2.z));
            alignNLine.SetPosition(1, new Vector3(100f, 0.5f, tpos2.z));
        }
    }

    public void SetFullLine(Vector3 tpos, Vector3 tpos2)
    {
        if (!alignFLine.enabled)
            alignFLine.enabled = true;

        // Drawn at height 0.7, above the 0.5 guides and the 0.65 peaks.
        alignFLine.SetPosition(0, new Vector3(tpos.x, 0.7f, tpos.z));
        alignFLine.SetPosition(1, new Vector3(tpos2.x, 0.7f, tpos2.z));
    }

    /// <summary>
    /// Switches all five lines, including the full line, on or off together.
    /// </summary>
    public void IsShowAlignLine(bool tbool)
    {
        alignXLine.enabled = tbool;
        alignTLine.enabled = tbool;
        alignZLine.enabled = tbool;
        alignFLine.enabled = tbool;
        alignNLine.enabled = tbool;
    }

    void Update()
    {
        // Refreshed every frame so GetScale always divides by the current distance.
        realDistance = Vector3.Distance(peak1.transform.position, peak2.transform.position);

        #region test
        // B, C and D set inputDistance and call UpdatePeakPos. GetScale reloads inputDistance from
        // CopyFigure, so these values last only until its next call.
        if (Input.GetKeyDown(KeyCode.B))
        {
            inputDistance = 1500;
            UpdatePeakPos();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            inputDistance = 700;
            UpdatePeakPos();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            inputDistance = 2000;
            UpdatePeakPos();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            Debug.Log(realDistance + "realDistance");
        }



        #endregion

    }
}

/*
 * Lets the user drag a peak marker over a flat plane at height 0.65. When the marker comes within
 * 0.2 of the other peak's x or z, it snaps to that value, and RulerManager draws guide lines plus
 * the line joining the two peaks. Update converts the mouse position to world space every frame,
 * and the drag handler uses that cached value. CopyFigure.IsDragPeak is raised while dragging and
 * cleared on release, or when the peak's screen position leaves the allowed area.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UIControl;

public class Peak3DCtrl : MonoBehaviour
{
    private Vector3 _peakPos = new Vector3();  //拖拽点初始位置
    private Vector3 _worldPos = new Vector3();
    private Vector3 _screePos = new Vector3();
    public Transform AnotherPeak;
    private Vector3 _anotherPeakPos;

    public void Start()
    {
    }

    public void Update()
    {
        // _peakPos is the last dragged position, so this screen point lags the drag by one frame;
        // OnMouseDrag uses it for the bounds check.
        _screePos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(_peakPos);
        _worldPos = Singleton<HouseDriver>.Instance.CMgr.Camera2D.ScreenToWorldPoint(Input.mousePosition);
    }


    private void OnMouseDown()
    {
        CopyFigure.Instance.IsDragPeak = true;
        RulerManager.Instance.IsShowAlignLine(true);
        Destroy(CopyFigure.Instance.GetPeakTipObj());
        _peakPos = transform.position;  //记录点击初始位置
        // The other peak is read only when the press starts, so every alignment check during this
        // drag compares against that one position.
        _anotherPeakPos = AnotherPeak.transform.position;
    }

    private void OnMouseDrag()
    {
        _peakPos = new Vector3(_worldPos.x, 0.65f, _worldPos.z);
        transform.position = _peakPos;
        CopyFigure.Instance.IsDragPeak = true;
        PeakAlignCheck();
        // The top 150 pixels of the screen count as out of bounds. Out of bounds only clears the
        // flag; the move above has already been applied.
        if (_screePos.x > Screen.width || _screePos.x < 0 || _screePos.y > Screen.height - 150 || _screePos.y < 0)
        {
            CopyFigure.Instance.IsDragPeak = false;
        }
    }

    public void PeakAlignCheck()
    {
        // The x test runs first, so when both x and z are within 0.2 only x snaps. Example: x 3.10
        // against 3.25 differs by 0.15, so the peak takes x 3.25.
        if (Mathf.Abs(_peakPos.x - _anotherPeakPos.x) < 0.2f)
        {
            RulerManager.Instance.SetLinePosition(_peakPos, _anotherPeakPos, LineDirection.Vertical);
            // Only the transform is snapped; _peakPos keeps the unsnapped value and is rebuilt
            // from the mouse on the next drag event.
            SetPeakPos(new Vector3(_anotherPeakPos.x, 0.65f, _peakPos.z));
        }
        else if (Mathf.Abs(_peakPos.z - _anotherPeakPos.z) < 0.2f)
        {
            RulerManager.Instance.SetLinePosition(_peakPos, _anotherPeakPos, LineDirection.Horezontal);
            SetPeakPos(new Vector3(_peakPos.x, 0.65f, _anotherPeakPos.z));
        }
        else
        {
            RulerManager.Instance.SetLinePosition(_peakPos, _anotherPeakPos, LineDirection.Other);
        }

        // Uses transform.position rather than _peakPos, so the joining line ends at the snapped
        // spot.
        RulerManager.Instance.SetFullLine(transform.position, _anotherPeakPos);
    }

    private void OnMouseUpAsButton()
    {
        CopyFigure.Instance.IsDragPeak = false;
    }

    public void SetPeakPos(Vector3 tpos)
    {
        transform.position = tpos;
    }
}

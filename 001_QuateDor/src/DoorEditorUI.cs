/*
 * Floating panel that appears over a selected door and lets the user flip its opening direction.
 * EventDispatcher events show and hide it: ShowUI stores the door, places the panel at the door's
 * screen position, pops it in with a DOTween scale animation and chooses which axis to flip first.
 * OnOrientation negates one size component of the door's bound component, refreshes the door and
 * pushes an undo command. The current door and the click count are shared between the two and
 * reset on every show.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DoorEditorUI : MonoBehaviour
{
    
    RectTransform orientationBtn;
    /// <summary>
    /// Lazily finds the child named "orientationBtn" and caches its RectTransform.
    /// </summary>
    public RectTransform OrientationBtn
    {
        get
        {
            if (orientationBtn == null)
            {
                orientationBtn = transform.Find("orientationBtn").GetComponent<RectTransform>();
            }
            return orientationBtn;
        }
    }


    DoorBaseController currentDoorCtrl = null;

    /// <summary>
    /// Its parity picks the axis for DoorBase doors: even flips Size.x, odd flips Size.z.
    /// </summary>
    int clickTimers = 0;

    RectTransform anchorTransform;

    /// <summary>
    /// Reference canvas width; height is recomputed in ShowUI to keep the screen's aspect ratio.
    /// </summary>
    float width = 750f;
    float height = 1334f;

    private void Awake()
    {
        anchorTransform = GetComponent<RectTransform>();
        EventDispatcher.AddListener<DoorBaseController, float>("SHOWDOOREDITORUI", ShowUI);
        EventDispatcher.AddListener<DoorBaseController>("HIDEDOOREDITORUI", HideUI);
        OrientationBtn.GetComponent<Button>().onClick.AddListener(OnOrientation);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener<DoorBaseController, float>("SHOWDOOREDITORUI", ShowUI);
        EventDispatcher.RemoveListener<DoorBaseController>("HIDEDOOREDITORUI", HideUI);
    }

    private void ShowUI(DoorBaseController doorCtrl, float delay)
    {
        currentDoorCtrl = doorCtrl;
        gameObject.SetActive(true);
        var nearstPointToCenter = (Vector2)Singleton<HouseDriver>.Instance.CMgr.Camera2D.WorldToScreenPoint(doorCtrl.SelectArea.ToList().GetPolygonCenter());
        // e.g. a 1080×2340 screen gives 750×2340/1080 = 1625.
        height = Screen.height * 750f / Screen.width;
        if (Init.IsRunInIpad)
        {
            // On iPad the raw screen point is kept and raised by 50 × clamp(9/size, 0.6, 1.4), so
            // 50 units at size 9.
            nearstPointToCenter += Vector2.up * 50 * Mathf.Clamp(9 / Camera2DCtrl.size, 0.6f, 1.4f);
        }
        else
        {
            // Maps pixels into the 750-wide reference space, e.g. x 540 on a 1080-wide screen
            // becomes 375.
            nearstPointToCenter = new Vector2(nearstPointToCenter.x * (width / Screen.width), nearstPointToCenter.y * (height / Screen.height));
        }


        
        // An extra upward offset of 800/size keeps the panel above the door: 100 units at size 8.
        anchorTransform.anchoredPosition = nearstPointToCenter + Vector2.up * 100 * 8 / Camera2DCtrl.size;
        this.transform.localScale = Vector3.zero;
        // Scales up from zero over 0.2 s to clamp(9/size, 0.6, 2), e.g. 0.6 at size 18 and 2 at
        // size 4.5.
        this.transform.DOScale(Vector3.one * Mathf.Clamp(9 / Camera2DCtrl.size, 0.6f, 2), 0.2f);
        // A positive x·z product starts with an x flip, anything else with a z flip; e.g. x −1, z
        // 1 flips z first and x on the next click.
        clickTimers = doorCtrl.BoundComponent.Size.x * doorCtrl.BoundComponent.Size.z > 0 ? 0 : 1;
    }

    private void HideUI(DoorBaseController doorCtrl)
    {
        currentDoorCtrl = null;
        gameObject.SetActive(false);
    }

    void OnOrientation()
    {

       
        if (currentDoorCtrl == null)
        {
            return;
        }

        QuateDor.ZHouse.Models.BoundComponent boundComponent = currentDoorCtrl.BoundComponent;
        if (boundComponent == null)
        {
            return;
        }

        // Only DoorBase alternates between axes; every other type always flips z.
        if (currentDoorCtrl.BoundComponent.Type == QuateDor.ZHouse.Models.ComponentEnum.DoorBase)
        {
            switch (clickTimers % 2)
            {
                case 0:
                    boundComponent.Size.x = -boundComponent.Size.x;
                    break;
                case 1:
                    boundComponent.Size.z = -boundComponent.Size.z;
                    break;

            }
        }
        else
        {
            boundComponent.Size.z = -boundComponent.Size.z;
        }
        // The door is refreshed and reselected so that its visuals and selection outline follow
        // the new size.
        currentDoorCtrl.RefreshData();
        currentDoorCtrl.SelectShow(true);
        if (currentDoorCtrl.Id.Contains("DOOR"))
            currentDoorCtrl.UpdateLabel();
        // The command is recorded after the size has already changed.
        Singleton<HouseDriver>.Instance.UndoRedo.AddCommand(new HouseCommand());

        // Incremented for every type, although only DoorBase reads the parity.
        clickTimers++;
    }
}

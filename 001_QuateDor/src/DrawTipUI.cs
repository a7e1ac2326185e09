/*
 * Shows a first-use drawing tip and raises the save tip while the tip is present. The tip removes
 * itself, hiding the save tip, on the first NewWall event or once any wall exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class DrawTipUI : MonoBehaviour {
    public const string NewWall = "NewWall";
    public static DrawTipUI Instance;
    private void Awake()
    {
        EventDispatcher.Trigger("ShowSaveTip", true);
    }
    void Start () {
        Instance = this;
        EventDispatcher.AddListener(NewWall, Destroy);

    }

    // Update is called once per frame
    void Update () {
        if (HouseHelper.House.GetCurrentWalls().Count>0)
        {
            Destroy();
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(NewWall, Destroy);
    }

    public void Destroy()
    {
        EventDispatcher.RemoveListener(NewWall, Destroy);
        // The one-argument call resolves to Unity's Object.Destroy, not to this method.
        Destroy(gameObject);
        EventDispatcher.Trigger("ShowSaveTip", false);
    }
}

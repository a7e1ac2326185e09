/*
 * Builds the area list screen. Start picks the iPad or iPhone layout. Each layout gets the house's
 * area list from HouseHelper, fills the total panel, then clones one panel per room into the same
 * parent. Nothing is built when HouseHelper.House is null.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class AreaUI : MonoBehaviour
{
    public AreaScript areaScript;
    public AreaScript areaScript_Room;

    void Start()
    {
        if (Init.IsRunInIpad)
        {
            IpadArea();
        }
        else
        {
            OnIphone();
        }
        
    }

    public void IpadArea()
    {
        if(HouseHelper.House != null)
        {
            AreaList list = null;
            HouseHelper.CalculateHouseArea(out list);
            if (areaScript)
            {
                areaScript.area = list.total;
                areaScript.FillData();

                for (int i = 0; i < list.rooms.Count; i++)
                {
                    // The room template is still active here, so each clone is active and its
                    // Awake finds its Text children before FillData runs. The template is hidden
                    // only after the loop.
                    AreaScript script = GameObject.Instantiate(areaScript_Room.gameObject).GetComponent<AreaScript>();
                    // worldPositionStays false keeps the template's local layout under the shared
                    // parent.
                    script.transform.SetParent(areaScript_Room.transform.parent, false);
                    script.area = list.rooms[i];
                    script.FillData();
                }

                areaScript_Room.gameObject.SetActive(false);
            }
        }
    }

    public void OnIphone()
    {
        if (HouseHelper.House != null)
        {
            AreaList list = null;
            HouseHelper.CalculateHouseArea(out list);
            if (areaScript)
            {
                areaScript.area = list.total;
                areaScript.FillData();

                for (int i = 0; i < list.rooms.Count; i++)
                {
                    // On iPhone the filled total panel is the template, so each room clone starts
                    // as a copy of it and is then refilled with its room.
                    AreaScript script = GameObject.Instantiate(areaScript.gameObject).GetComponent<AreaScript>();
                    script.transform.SetParent(areaScript.transform.parent, false);
                    script.area = list.rooms[i];
                    script.FillData();
                }
            }
        }
    }
}

/*
 * Locks the layout option each time the panel is enabled, then unlocks it if any of the user's
 * operations has the layout URL. The panel's GameObject name picks which of two UI variants to
 * change. A name with neither "MyHouse" nor "ModePanelUI" leaves everything unchanged.
 * SetoptionOpen and SetoptionClose are mirror images, so a change to one needs the matching change
 * in the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutOption : MonoBehaviour
{

    void OnEnable()
    {
        // Locking first means a permission removed since the last enable leaves the option locked.
        SetoptionClose();
        userInfoClass userinfo = ZHousePlayfabsDataClass.userInfoReturn();
        for (int i = 0; i < userinfo.operationDTOList.Count; i++)
        {
            // A repeated matching entry just calls SetoptionOpen again with the same result.
            if (userinfo.operationDTOList[i].url == "/zhouse/layout")
            {
                SetoptionOpen();
            }
        }

    }
    public void SetoptionOpen()
    {
        Transform optionLayout = null;
        // "MyHouse" is checked first, so a name containing both strings takes this branch.
        if (gameObject.name.Contains("MyHouse"))
        {
            optionLayout = transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn2");
            optionLayout.GetComponent<Button>().enabled = true;
            optionLayout.Find("RawImage").gameObject.SetActive(false);
            // Full white and black show the option as available. SetoptionClose uses 0.73 grey to
            // show it as locked.
            optionLayout.Find("RawImage (1)").GetComponent<RawImage>().color = new Color(1F, 1F, 1F, 1F);
            optionLayout.Find("Text").GetComponent<Text>().color = new Color(0F, 0F, 0F, 1F);
        }
        else if (gameObject.name.Contains("ModePanelUI"))
        {
            optionLayout = transform.Find("ModePanel/Group/PlanLayout");
            optionLayout.GetComponent<Image>().sprite = Resources.Load("prefab/UI/Draw/icon5_bj_menu", typeof(Sprite)) as Sprite;
            // raycastTarget decides whether the image receives clicks. The sprite is the same in
            // both states, so this flag and the child overlay are what change.
            optionLayout.GetComponent<Image>().raycastTarget = true;
            optionLayout.Find("Image").gameObject.SetActive(false);
        }

    }

    public void SetoptionClose()
    {
        Transform optionLayout = null;
        if (gameObject.name.Contains("MyHouse"))
        {
            optionLayout = transform.Find("ScrollView/Viewport/Content/Scrollcontent/Content/btn2");
            optionLayout.GetComponent<Button>().enabled = false;
            optionLayout.Find("RawImage").gameObject.SetActive(true);
            optionLayout.Find("RawImage (1)").GetComponent<RawImage>().color = new Color(0.73F, 0.73F, 0.73F, 0.5f);
            optionLayout.Find("Text").GetComponent<Text>().color = new Color(0.73F, 0.73F, 0.73F, 1F);
        }
        else if (gameObject.name.Contains("ModePanelUI"))
        {
            optionLayout = transform.Find("ModePanel/Group/PlanLayout");
            optionLayout.GetComponent<Image>().sprite = Resources.Load("prefab/UI/Draw/icon5_bj_menu", typeof(Sprite)) as Sprite;
            optionLayout.GetComponent<Image>().raycastTarget = false;
            optionLayout.Find("Image").gameObject.SetActive(true);
        }

    }

}

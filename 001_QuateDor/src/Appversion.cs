/*
 * Update prompt page, filled from an appVersionInfoClass passed as page data; its buttons depend
 * on whether the upgrade is mandatory.
 */
using UnityEngine;
using UnityEngine.UI;
using UIControl;

public class Appversion : ZHouseUIPage
{
    userInfoChangeRequestClass m_userInfoChange;
    public Appversion() :
       base(UIType.Normal, UIMode.NeedBack, UICollider.None)
    {
        uiPath = "prefab/UI/AppVerison";
    }

    public override void Awake(GameObject go)
    {
    }

    public override void Refresh()
    {
        if (data != null)
        {
            appVersionInfoClass m_appVersionInfo = data as appVersionInfoClass;
            // The description arrives with literal backslash-n and backslash-r sequences, which
            // are turned into real line breaks before display.
            transform.Find("Bg/Scroll View/Viewport/Content/Text").GetComponent<Text>().text = m_appVersionInfo.versionDescription.Replace("\\n", "\n").Replace("\\r", "\r");

            // Content height follows the text's preferred height; text shorter than 288.2 turns
            // off vertical scrolling.
            transform.Find("Bg/Scroll View/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0, transform.Find("Bg/Scroll View/Viewport/Content/Text").GetComponent<Text>().preferredHeight);
            if (transform.Find("Bg/Scroll View/Viewport/Content/Text").GetComponent<Text>().preferredHeight < 288.2f)
            {
                transform.Find("Bg/Scroll View").GetComponent<ScrollRect>().vertical = false;
            }
            // 0 is optional: Type0 offers download and close, and Type1 is hidden. 1 is mandatory:
            // only Type1's download button is shown, with no way to close. Any other value hides
            // neither panel and binds no button.
            if (m_appVersionInfo.isMandatoryUpgrade == "0")
            {
                gameObject.transform.Find("Bg/Type0/SureBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL(m_appVersionInfo.downloadUrl);

                });
                gameObject.transform.Find("Bg/Type0/OffBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    UIPage.ClosePage();
                });
              
                gameObject.transform.Find("Bg/Type1").gameObject.SetActive(false);

            }
            else if (m_appVersionInfo.isMandatoryUpgrade == "1")
            {
             
                gameObject.transform.Find("Bg/Type0").gameObject.SetActive(false);
                gameObject.transform.Find("Bg/Type1/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL(m_appVersionInfo.downloadUrl);
                });
               
            }
        }
    }

    /// <summary>
    /// The phone's back key closes an optional prompt; a mandatory one has no way to close.
    /// </summary>
    public override void Back()
    {
        if ((data as appVersionInfoClass).isMandatoryUpgrade != "1")
            base.Back();
    }

    /// <summary>
    /// The object is destroyed after base.Hide, so the page is not kept.
    /// </summary>
    public override void Hide()
    {
            base.Hide();
            Destroy(gameObject);
    }
}

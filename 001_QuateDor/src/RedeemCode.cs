/*
 * Page where the signed-in user types an activation code and redeems it. Awake adapts the layout
 * to the screen ratio, fetches the shop link in the background and wires the input, submit, shop
 * and back controls. The input handler keeps the text alphanumeric and inserts a space after the
 * fourth character. validateCode gates submission on length, and RequestActivateCode strips the
 * space before posting, then routes the reply to RedeemCodeSuccess or to a message page. ShopUrl
 * stays empty until the shop request succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RedeemCode : ZHouseUIPage
{
    /// <summary>
    /// Written by validateCode, which also returns it; nothing else reads it.
    /// </summary>
    private bool CodeIsRightB = false;
    private InputField CodeInputField;
    private string ShopUrl = string.Empty;

    public RedeemCode() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/RedeemCode";
    }

    public override void Awake(GameObject go)
    {
        //平板居中
        if (1.7786666f > (float)Screen.height / (float)Screen.width)
        {
            // Reached when height/width is below 1.7786666: a 1024x768 screen gives 1.33 and
            // 1920x1080 gives about 1.7778, so both zero the content size here.
            gameObject.transform.Find("ScrollView/Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        }
        else
        {
            // Taller screens, such as 2340x1080 at about 2.17, keep their layout and only have
            // vertical scrolling turned off.
            gameObject.transform.Find("ScrollView").GetComponent<ScrollRect>().vertical = false;
        }

        //请求店铺链接
        RequstShopStore();

        // Kept in a field because RequestActivateCode later reads its text.
        CodeInputField = gameObject.transform.Find("ScrollView/Viewport/Content/Bg/Code/CodeInputField").GetComponent<InputField>();
        //绑定事件
        CodeInputField.onEndEdit.AddListener(OnEndEdit);
        CodeInputField.onValueChanged.AddListener(delegate (string v)
        {
            // The pattern matches only when the last character is a letter or digit, so this block
            // runs when the field is empty or ends in any other character.
            if (!Regex.IsMatch(v, @"[A-Za-z0-9]$"))
            {
                string cutString = string.Empty;
                // Unless exactly one space sits at index 4, every non-alphanumeric character is
                // stripped: "ABC#" has no space, so it becomes "ABC".
                if (v.IndexOf(" ") != 4 || v.ToCharArray().Count(x => x == ' ') > 1)
                {
                    cutString = Regex.Replace(v, @"[^A-Za-z0-9]", string.Empty);
                }else
                {
                    cutString = Regex.Replace(v, @"[\s\w]", string.Empty);
                }

                Debug.Log(cutString);
                CodeInputField.text = cutString;
            }

            // This checks the value passed in, not any text cut above. "ABCDE" becomes "ABCD E",
            // and the caret moves to the end so typing continues after the inserted space.
            if (v.Length > 4)
            {
                if (!v.Contains(" "))
                {
                    var value = v.Insert(4," ");
                    // Skips the assignment when the field already holds the spaced text.
                    if(CodeInputField.text != value)
                    {
                        CodeInputField.text = value;
                        CodeInputField.MoveTextEnd(false);
                    }
                }
            }
        });

        gameObject.transform.Find("ScrollView/Viewport/Content/Bg/Code/UpCodeBtn").GetComponent<Button>().onClick.AddListener(delegate {
            // Re-finds the same field as CodeInputField and posts only when validateCode passes,
            // so the length check runs here as well as on end edit.
            if(validateCode(gameObject.transform.Find("ScrollView/Viewport/Content/Bg/Code/CodeInputField").GetComponent<InputField>().text))
            {
                RequestActivateCode();
            }
        });

        gameObject.transform.Find("ScrollView/Viewport/Content/Bg/Descript/shopBtn").GetComponent<Button>().onClick.AddListener(delegate {
            // ShopUrl is empty until RequstShopStore succeeds, so while that request is pending or
            // after it fails, a network message is shown instead of a link.
            if (ShopUrl == string.Empty || ShopUrl == null)
            {
                UIControl.UIPage.ShowPage<DebugShow>("请检查网络");
            }
            else
            {
                Application.OpenURL(ShopUrl);
            }
        });

        gameObject.transform.Find("topBar/BackBtn").GetComponent<Button>().onClick.AddListener(delegate {
            UIControl.UIPage.ClosePage();
        });
    }

    /// <summary>
    /// 激活码激活
    /// </summary>
    private void RequestActivateCode()
    {
        var data = new ActiveCodeClass();
        // Drops the display space, so "ABCD EFG" is posted as "ABCDEFG".
        data.code = CodeInputField.text.Replace(" ", string.Empty);
        data.activateBy = ZHousePlayfabsDataClass.userInfoReturn().id;
        data.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;

        HttpManager.RequestPost(RequestType.API_Active_Code, JsonUtility.ToJson(data), response => {

            // Only an HTTP success is handled; any other response shows nothing.
            if (response.Code == HttpRequestStates.Success)
            {
                ActiveCodeReturnClass activeCodeReturn = JsonUtility.FromJson<ActiveCodeReturnClass>(response.Data);

                // The body carries its own code; anything but 200 shows the server's message and
                // stops.
                if(activeCodeReturn.code != 200)
                {
                    UIControl.UIPage.ShowPage<DebugShow>(activeCodeReturn.message);
                        return;
                }

                // Three labels must match exactly and the second only as a substring. A match
                // passes the returned data to RedeemCodeSuccess; any other label just shows the
                // server's message.
                if (activeCodeReturn.data.label == "知户型典藏用户" || activeCodeReturn.data.label.Contains("知户型礼遇用户") || activeCodeReturn.data.label == "知户型党建用户" || activeCodeReturn.data.label == "知户型迈测用户")
                {
                    UIControl.UIPage.ShowPage<RedeemCodeSuccess>(activeCodeReturn.data);
                }
                else
                {
                    UIControl.UIPage.ShowPage<DebugShow>(activeCodeReturn.message);
                }
            }

        });
    }

    public void OnEndEdit(string m_value)
    {
        validateCode(m_value);
    }

    private bool validateCode(string m_value)
    {
        CodeIsRightB = true;
        // Length includes the inserted space, so "ABCD EF" (7) passes and "ABCD E" (6) fails. No
        // character checks are made here.
        if (m_value.Length < 7)
        {
            UIControl.UIPage.ShowPage<DebugShow>("您输入的激活码不正确");
            CodeIsRightB = false;
            return CodeIsRightB;
        }

        return CodeIsRightB;
    }

    /// <summary>
    /// 请求链接店铺
    /// </summary>
    public void RequstShopStore()
    {
        List<HttpGetParams> getParams = new List<HttpGetParams>()
        {
            new HttpGetParams("name","zhouse-sale-url")
        };

        // The name parameter list is passed after the callback and travels with the GET request.
        HttpManager.RequestGet(RequestType.API_Sale_Url, response =>{

            if (response.Code == HttpRequestStates.Success)
            {
                ShopStoreClass activeCodeReturn = new ShopStoreClass();
                activeCodeReturn = JsonUtility.FromJson<ShopStoreClass>(response.Data);
                ShopUrl = activeCodeReturn.data;
            }

        },getParams);
    }

    public override void Hide()
    {
        // Destroys the page object without calling base.Hide.
        UnityEngine.Object.Destroy(gameObject);
    }

}

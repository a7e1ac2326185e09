/*
 * Drives a form page for one custom CAD record that belongs to the logged-in user. Awake finds the
 * controls, wires their listeners and fills the designer fields from the user info. Refresh
 * decides whether GetCustemCad should reload the record; GetCustemCad fills the form from the
 * server's record, or else from ZHousePlayfabsDataClass.GetCAD. OnSave posts the form as JSON only
 * after a field has finished an edit, then hands the record to ZHousePlayfabsDataClass.SetCAD. The
 * record lives in _cadInfo; the static SaveId and _userId keep its id and the last loaded user
 * across page instances.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using QuateDor.ZHouse;

public class CustomCAD : ZHouseUIPage
{
    public InputField Title;//楼盘名称
    public InputField Company;//设计公司
    public InputField Address;//楼盘地址
    public InputField Phone;//客户手机
    public InputField Number;//整体编号
    public InputField DesignerName;//设计师姓名
    public InputField DesignerPhone;//设计师电话
    public InputField Remark;//备注

    private CustomCADClass _cadInfo = null;
    private bool _isModify = false;
    /// <summary>
    /// Static, so the id survives when the page is rebuilt. It is set from each record UpdateInfo
    /// shows, cleared when no record is found, and copied into the record on save.
    /// </summary>
    public static string SaveId = string.Empty;

    /// <summary>
    /// Static. It holds the user id of the last GetCustemCad call and is read by Refresh.
    /// </summary>
    private static string _userId = null;

    public CustomCAD() : base(UIControl.UIType.Normal, UIControl.UIMode.HideOther, UIControl.UICollider.None)
    {
        uiPath = "prefab/UI/CustomCAD";
    }

    public override void Awake(GameObject go)
    {
        gameObject.transform.Find("topBar/back/BackBtn").GetComponent<Button>().onClick.AddListener(UIControl.UIPage.ClosePage);

        ScrollRect scroll = gameObject.transform.Find("ScrollView").GetComponent<ScrollRect>();
        RectTransform viewport = gameObject.transform.Find("ScrollView/Viewport").GetComponent<RectTransform>();
        //点击第一张图的按钮，滚动到第二张
        AddClickListener("ScrollView/Viewport/Content/Page1/Intro/Border/DemoFrame/Button", delegate()
        {
            // The tween moves the content's y to the viewport height over 0.5 seconds and keeps x.
            // For example, a 1334-high viewport moves the content up by exactly one viewport.
            DOTween.To(() => scroll.content.anchoredPosition,
                vec2 => { scroll.content.anchoredPosition = vec2; },
                new Vector2(scroll.content.anchoredPosition.x, viewport.rect.height),
                0.5f);
        });
        //点击保存按钮
        AddClickListener("ScrollView/Viewport/Content/Page1/Page2/Save", OnSave);

        Title = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Title/Input");
        Company = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Company/Input");
        Address = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Address/Input");
        Phone = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Phone/Input");
        Number = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Number/Input");
        DesignerName = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/DesignerName/Input");
        DesignerPhone = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/DesignerPhone/Input");
        Remark = GetInputField("ScrollView/Viewport/Content/Page1/Page2/Settings/Remark/Input");
        // Saving stays off until some field fires onEndEdit.
        _isModify = false;
        Title.onEndEdit.AddListener(OnEndEdit);
        Company.onEndEdit.AddListener(OnEndEdit);
        Address.onEndEdit.AddListener(OnEndEdit);
        Phone.onEndEdit.AddListener(OnEndEdit);
        Number.onEndEdit.AddListener(OnEndEdit);
        DesignerName.onEndEdit.AddListener(OnEndEdit);
        DesignerPhone.onEndEdit.AddListener(OnEndEdit);
        Remark.onEndEdit.AddListener(OnEndEdit);
        // UpdateInfo may overwrite these prefilled values later with the record's own designer
        // fields.
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        DesignerName.text = userInfo.nickname;
        DesignerPhone.text = userInfo.phone;
    }

    private void OnEndEdit(string s)
    {
        _isModify = true;
    }

    private void OnSave()
    {
        // A press does nothing until a field has finished an edit. Nothing resets the flag
        // afterwards, so every later press posts again.
        if (!_isModify)
        {
            return;
        }
        if (_cadInfo == null)
        {
            _cadInfo = new CustomCADClass();
        }
        _cadInfo.id = SaveId;
        _cadInfo.Title = Title.text;
        _cadInfo.Company = Company.text;
        _cadInfo.Address = Address.text;
        _cadInfo.Phone = Phone.text;
        _cadInfo.Number = Number.text;
        _cadInfo.DesignerName = DesignerName.text;
        _cadInfo.DesignerPhone = DesignerPhone.text;
        _cadInfo.Remark = Remark.text;
        // The user info is read again for each of these three fields.
        _cadInfo.userId = ZHousePlayfabsDataClass.userInfoReturn().id;
        _cadInfo.companyId = ZHousePlayfabsDataClass.userInfoReturn().companyId;
        _cadInfo.passportId = ZHousePlayfabsDataClass.userInfoReturn().passportId;
        // The callback replaces _cadInfo with the server's copy and redraws the fields only when
        // the reply succeeds and has data. Both failure paths show the same message.
        HttpManager.RequestPost(RequestType.SAVE_CUSTOM_CAD, JsonUtility.ToJson(_cadInfo), (response) =>
        {
            if (response.Code == HttpRequestStates.SUCCESS)
            {
                CustomCADSaveClass data = JsonUtility.FromJson<CustomCADSaveClass>(response.Data);
                if (data.data != null)
                {
                    _cadInfo = data.data;
                    UpdateInfo();
                    UIControl.UIPage.ShowPage<DebugShow>("保存成功");
                }
                else
                {
                    UIControl.UIPage.ShowPage<DebugShow>("保存失败，请重试");
                }
            }
            else
            {
                UIControl.UIPage.ShowPage<DebugShow>("保存失败，请重试");
            }
        });
        // This receives _cadInfo as it is when RequestPost returns. That is the edited record,
        // unless the callback has already swapped in the server's copy.
        ZHousePlayfabsDataClass.SetCAD(_cadInfo);
    }

    private void UpdateInfo()
    {
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        SaveId = _cadInfo.id;
        Title.text = _cadInfo.Title;
        Company.text = _cadInfo.Company;
        Address.text = _cadInfo.Address;
        Phone.text = _cadInfo.Phone;
        Number.text = _cadInfo.Number;
        //如果服务器没有设计师名字（为空），那就直接填登录人的名字和号码
        //如果设计师名字是空的，就填写登录人昵称，如果昵称是空的就填写登录人手机电话
        DesignerName.text = string.IsNullOrEmpty(_cadInfo.DesignerName) ?
            (string.IsNullOrEmpty(userInfo.nickname) ? userInfo.phone : userInfo.nickname) :
            _cadInfo.DesignerName;
        // Unlike the name, the phone falls back only to the user's phone, never to the nickname.
        DesignerPhone.text = string.IsNullOrEmpty(_cadInfo.DesignerPhone) ? userInfo.phone : _cadInfo.DesignerPhone;
        Remark.text = _cadInfo.Remark;
    }

    public override void Refresh()
    {
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        //如果是相同账号进入应用，就不应该马上刷新人物了
        if (_userId == userInfo.id && !string.IsNullOrEmpty(SaveId))
        {
            return;
        }
        GetCustemCad();
        // This is recorded right after the request is issued, whatever its outcome.
        _userId = userInfo.id;
    }

    public void GetCustemCad()
    {
        // The server is asked for the record by the current user's id, passed as the "user-id"
        // parameter.
        List<HttpGetParams> getParams = new List<HttpGetParams>
        {
            new HttpGetParams("user-id", ZHousePlayfabsDataClass.userInfoReturn().id),
        };
        HttpManager.RequestGet(RequestType.GET_CUSTOM_CAD, delegate (HttpResponse response)
        {
            if (response.Code == HttpRequestStates.SUCCESS)
            {
                CustomCADSaveClass data = JsonUtility.FromJson<CustomCADSaveClass>(response.Data);
                if (data.data != null)
                {
                    _cadInfo = data.data;
                    UpdateInfo();
                }
                else
                {
                    //如果没有数据，看一下本地数据
                    _cadInfo = ZHousePlayfabsDataClass.GetCAD();
                    // When neither source has a record, the fields keep whatever they showed
                    // before. SaveId is cleared so the next save carries an empty id. A failed
                    // request changes nothing at all.
                    if (_cadInfo != null)
                    {
                        UpdateInfo();
                    }
                    else
                    {
                        _cadInfo = new CustomCADClass();
                        SaveId = string.Empty;
                    }
                }
            }
            
        }, getParams);
    }

    private InputField GetInputField(string compName)
    {
        // A missing child throws with the path as the message, so a prefab that does not match
        // these paths fails in Awake. A node without an InputField still returns null.
        Transform trans = this.gameObject.transform.Find(compName);
        if (trans == null)
        {
            throw new Exception(compName);
        }
        return trans.GetComponent<InputField>();
    }

    private void AddClickListener(string compName, UnityAction action)
    {
        // Same lookup rule as GetInputField, but the node's Button gets the listener.
        Transform trans = this.gameObject.transform.Find(compName);
        if (trans == null)
        {
            throw new Exception(compName);
        }
        trans.GetComponent<Button>().onClick.AddListener(action);
    }
}

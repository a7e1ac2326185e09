/*
 * 修改昵称页：个人中心打开它；确定后经 user_info_change 保存昵称，成功则更新本地用户信息并返回。
 */
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;
using UnityEngine;
using UnityEngine.UI;

public class ReviseNickName : ZHouseUIPage
{
    /// <summary>
    /// A Normal page with HideOther, so showing it hides the other active pages on the stack.
    /// </summary>
    public ReviseNickName() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "prefab/UI/ReviseNickName";
    }

    public override void Awake(GameObject go)
    {
        // Awake runs once per loaded prefab, so these listeners are attached once for each object.
        transform.Find("topBar/BackBtn").GetComponent<Button>().onClick.AddListener(ClosePage);
        transform.Find("SureBtn").GetComponent<Button>().onClick.AddListener(Save);
    }

    public override void Refresh()
    {
        // Refresh runs on every show and refills the field with the stored nickname, dropping any
        // unsaved edit.
        transform.Find("InputFieldNickName").GetComponent<InputField>().text = ZHousePlayfabsDataClass.userInfoReturn().nickname;
    }

    void Save()
    {
        userInfoClass userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        string nickname = transform.Find("InputFieldNickName").GetComponent<InputField>().text.Trim();
        // The text is trimmed first, so input made only of whitespace also counts as empty.
        if (nickname == string.Empty)
        {
            ShowPage<DebugShow>("请输入昵称");
            return;
        }
        // Every field except nickname is copied from the stored user info, and the user's own id
        // is sent both as the user and as the operator.
        userInfoChangeRequestClass change = new userInfoChangeRequestClass { userId = userInfo.id, operateBy = userInfo.id, headPortrait = userInfo.headPortrait, nickname = nickname, companyId = userInfo.companyId, passportId = userInfo.passportId };
        HttpManager.RequestPost(RequestType.user_info_change, JsonUtility.ToJson(change), response =>
        {
            // The save fails when the HTTP code is not OK or the reply's data flag is false.
            if (response.Code != HttpRequestStates.OK || !JsonUtility.FromJson<userBaseClass>(response.Data).data)
            {
                ShowPage<DebugShow>("提交失败！");
                return;
            }
            // The local user info changes only after the server confirms the save.
            userInfo.nickname = nickname;
            ZHousePlayfabsDataClass.userInfoSave(userInfo);
            ClosePage();
        });
    }

    public override void Hide()
    {
        base.Hide();
        // Once its object is destroyed, gameObject compares equal to null, so the next Show loads
        // the prefab again and runs Awake again.
        Destroy(gameObject);
    }
}

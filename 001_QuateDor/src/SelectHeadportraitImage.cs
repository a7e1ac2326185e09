/*
 * Turns the edited avatar into a profile update. It waits for the editor's cutout, uploads the
 * thumbnail PNG for the current user, then posts a user-info change that carries the returned
 * address. The PNG is saved locally and the cached user info stored only when the server answers
 * with code 200 and "success". The edit panel closes whenever the HTTP call itself succeeds.
 */
using System.Collections;
using UnityEngine;
using UIControl;
using QuateDor.ZHouse.Unity.Managers;
using QuateDor.ZHouse.Unity.Http;
using LitJson;
/// <summary>
/// 编辑页面中头像图片
/// </summary>
public class SelectHeadportraitImage : ZHouseHttpBest
{
    EditHeadportraitPhoto m_edit;
    /// <summary>
    /// 开始剪切图片
    /// </summary>
    /// <param name="edit"></param>
    public void StartSeleteImage(EditHeadportraitPhoto edit)
    {
        StartCoroutine(SeleteImage(edit));
    }

    /// <summary>
    /// 选择图片
    /// </summary>
    /// <param name="edit"></param>
    /// <returns></returns>
    IEnumerator SeleteImage(EditHeadportraitPhoto edit)
    {
        m_edit = edit;
        // Yielding the IEnumerator runs CutoutImage as a nested coroutine, so Thumb is ready
        // before it is encoded.
        yield return m_edit.CutoutImage();
        string userId= ZHousePlayfabsDataClass.userInfoReturn().id;
        string url = http_PutObject(m_edit.Thumb.EncodeToPNG(), FileEnum.photo, userId);
        // An empty address ends the flow with the edit panel still open.
        if (string.IsNullOrEmpty(url)) {
            yield break;
        }
        // 右上角头像图片   加上图片返回地址
        ModifyHeadIcon(url);
    }
    void ModifyHeadIcon(string url)
    {
        userInfoClass m_userInfo = ZHousePlayfabsDataClass.userInfoReturn();
        userInfoChangeRequestClass user = new userInfoChangeRequestClass();
        user.userId = m_userInfo.id;
        user.headPortrait = m_userInfo.headPortrait = url;
        // The remaining fields are copied from the cached user info so that the request sends them
        // unchanged.
        user.operateBy =m_userInfo.id ;
        user.nickname = m_userInfo.nickname;
        user.companyId = m_userInfo.companyId;
        user.passportId = m_userInfo.passportId;
        UIPage.ShowPage<Loading>();
        HttpManager.RequestPost(RequestType.user_info_change, JsonUtility.ToJson(user),
                    (response) => {
                        UIPage.ClosePage<Loading>();
                        if (response.Code != HttpRequestStates.OK)
                        {
                            // On a failed request the loading page is already closed, but the edit
                            // panel stays open.
                            return;
                        }
                        userBaseClass userbase= JsonUtility.FromJson<userBaseClass>(response.Data);
                        if (userbase.code == 200 && userbase.message == "success")
                        {
                            //保存
                            m_edit.SavePhotoDataToLocal();

                            ZHousePlayfabsDataClass.userInfoSave(m_userInfo);
                        }
                        //关闭头像编辑界面
                        UIPage.ClosePage<EditHeadportraitPhoto_Panel>();
                    });
        }

}

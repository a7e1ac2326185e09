/*
 * Builds full web-service addresses from static settings whose fields mirror ConfigBase; all of
 * them start null and are assigned elsewhere. Get_API_Url chooses a path by UrlEnum value and
 * prefixes it with webURL. For most endpoints it also appends the access token, read from
 * ZHousePlayfabsDataClass at the moment of the call, so each address carries whichever token is
 * current when it is built. Several addresses end with an open query parameter that the caller
 * must complete.
 */
using UnityEngine;

/// <summary>
/// API接口URl指向
/// </summary>
public class URLManager
{

    /// <summary>
    /// This is null until assigned. C# string concatenation treats null as empty, so an unset
    /// webURL yields bare paths such as "user/login".
    /// </summary>
    public static string webURL = null;      //接口Url
    public static string ossURl = null;      //oss存储Url
    public static string ossBucketName = null;
    public static string accessKeyId = null;
    public static string accessKeySecret = null;
    public static string shareUrl = null;
    public static string serverType = null;

    /// <summary>
    /// 得到接口的URL信息
    /// </summary>
    /// <param name="m_getUrlType">枚举类型</param>
    /// <returns></returns>
    public static string Get_API_Url(UrlEnum m_getUrlType)
    {

        // This stays empty for any UrlEnum value that has no case below, so such callers receive
        // "" rather than an exception.
        string tempUrl = string.Empty;

        switch (m_getUrlType)
        {
            case UrlEnum.userCheckPhone://检查手机号是否存在
                // The address ends with "phone=" and the caller appends the number. This endpoint,
                // the verification-code, register and login endpoints, and getToken are the only
                // ones built without a token.
                tempUrl = webURL + "user/check-phone?phone=";
                break;
            
            case UrlEnum.userSendVerification://发送验证码
                tempUrl = webURL + "user/send-verification-code";
                break;
          
            case UrlEnum.userRegister://注册
                tempUrl = webURL + "user/register";
                break;
           
            case UrlEnum.userLogin://登陆
                tempUrl = webURL + "user/login";
                break;
          
            case UrlEnum.userSave://修改个人信息
                // Every case from here on calls TokenReturn() again. For example, webURL "W" and
                // token "T" give "Wuser/save?access_token=T".
                tempUrl = webURL + "user/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
           
            case UrlEnum.userResetPassWord://修改密码
                tempUrl = webURL + "user/reset-password?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
          
            case UrlEnum.userInfoRevise://保存修改扩展信息
                tempUrl = webURL + "user-extend/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.userFeedBack://用户反馈意见保存接口
                tempUrl = webURL + "feedback-info/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.houseGetList://获取我的户型列表
                tempUrl = webURL + "house/get-list?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
            case UrlEnum.orientation://修改朝向
                tempUrl = webURL + "house/save-orientation?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
          
            case UrlEnum.houseGetDetail://获取户型详情
                // The trailing "&id=" is left open. With webURL "W" and token "T", the result is
                // "Whouse/get-detail?access_token=T&id=", and the caller appends the house id.
                tempUrl = webURL + "house/get-detail?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token + "&id=";
                break;
          
            case UrlEnum.houseListSync://同步户型
                tempUrl = webURL + "house/sync?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
          
            case UrlEnum.houseDel://刪除户型
                tempUrl = webURL + "house/delete?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
          
            case UrlEnum.customerInfoSave://客户资料：新增/更新信息
                tempUrl = webURL + "customer-info/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
           
            case UrlEnum.customerInfoDetail://客户资料：信息详情
                // This follows the same open "&id=" pattern; the caller appends the customer
                // record id.
                tempUrl = webURL + "customer-info/get-detail?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token + "&id=";
                break;
            
            case UrlEnum.UpImage://上传图片
                // Image uploads use the storage endpoint unchanged, with no path and no token. The
                // bucket name and keys are kept in the other static fields.
                tempUrl = ossURl;
                break;

            case UrlEnum.guide://户型教程视频获取
                tempUrl = webURL + "user-guide/find-all?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
          
            case UrlEnum.appVersion://APP版本管理 获取最新版本
                // This is the only case that reads source, which supplies the device-type value;
                // by default that value is the enum name "android".
                tempUrl = webURL + "app-version/get-latest?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token + "&device-type=" + source;
                break;
          
            case UrlEnum.activateCode://版本管理 获取用户账户状态 
                tempUrl = webURL + "user/activate-code?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.getToken://短信验证码登录
                tempUrl = webURL + "user/get-token";
                break;

            case UrlEnum.SaveCustomCAD://保存自定义图纸url
                tempUrl = webURL + "drawing-info/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.GetCustomCAD://通过用户passportId获取绘图信息
                // The caller appends the user id after "&user-id=".
                tempUrl = webURL + "drawing-info/get-by-user-id?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token+ "&user-id=";
                break;
           
            case UrlEnum.SaveOrUpdatePhotoProject://保存修改项目
                tempUrl = webURL + "photoGroup/saveOrUpdate?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.DeletePhotoProject://删除项目
                tempUrl = webURL + "photoGroup/deleteById?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.SaveOrUpdatePhoto://保存修改图片
                tempUrl = webURL + "photoInfo/saveOrUpdate?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.DeletePhoto://删除图片
                tempUrl = webURL + "photoInfo/deleteByIds?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
           
            case UrlEnum.SyncPhotoProject://同步项目
                tempUrl = webURL + "photoGroup/sync?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.PhotoProjectInfo://项目信息
                tempUrl = webURL + "photoGroup/list?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.PhotoListsInfo://图片列表信息
                tempUrl = webURL + "photoInfo/list?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.ShopStore://获取门店
                // Here the fixed name query comes before the token, unlike in the other endpoints.
                tempUrl = webURL + "system-config/get-by-name?name=zhouse-sale-url&access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.Location_log://经纬度信息塞入接口
                tempUrl = webURL + "user-location-log/save?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.LoginOut://退出登录
                tempUrl = webURL + "user/logout?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
            //历史记录相关接口
            case UrlEnum.HouseHistorys://移动端保存户型历史记录（编辑器点击回到首页闪退时调用）
                // This endpoint saves a batch of house history entries in one request.
                tempUrl = webURL + "houseHistory/batchSave?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;
            case UrlEnum.HouseHistoryList://移动端根据户型id查询户型的历史记录
                // The caller appends the house id after "&houseId=".
                tempUrl = webURL + "houseHistory/list?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token + "&houseId=";
                break;

            case UrlEnum.Collect://收藏
                tempUrl = webURL + "userComponentCollect/collect?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.UnCollect://取消收藏
                tempUrl = webURL + "userComponentCollect/unCollect?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token;
                break;

            case UrlEnum.ListByPassportId://根据passportId查询用户收藏的构件列表
                // The caller appends the passport id after "&passportId=".
                tempUrl = webURL + "userComponentCollect/listByPassportId?access_token=" + ZHousePlayfabsDataClass.TokenReturn().access_token+"&passportId=";
                break;

        }
        return tempUrl;
    }

    /// <summary>
    /// Static field initializers run before URLManager is first used, so source is always set by
    /// the time Get_API_Url reads it. Assigning another Platform name here changes the device type
    /// that the version check reports.
    /// </summary>
    public static string source = Platform.android.ToString();
}

/*
 * Names each web-service endpoint the client calls as a fixed instance holding a path. HttpManager
 * appends that path to the configured server address. The private constructor means the static
 * fields below are the only instances. Several fields share one path: four names map to
 * house/sync, two to house/get-detail and two to houseHistory/batchSave. Picking any of them sends
 * an identical request.
 */
namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// A web-service request: its path under the server address.
    /// </summary>
    public sealed class RequestType
    {
        /// <summary>
        /// Relative path with no leading slash, because HttpManager.SetServerUrl already ends the
        /// server address with exactly one slash.
        /// </summary>
        public readonly string Path;

        /// <summary>
        /// Private, so callers choose among the declared endpoints instead of building arbitrary
        /// paths.
        /// </summary>
        private RequestType(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Paths are compared by string, not by field, so aliases such as HouseSave and SyncHouses
        /// reach the same endpoint.
        /// </summary>
        public static readonly RequestType
            getVersion = new RequestType("app-version/get-latest"),
            API_Check_User_Phone = new RequestType("user/check-phone"),
            API_Sale_Url = new RequestType("system-config/get-by-name"),
            EasyOperationList = new RequestType("user-guide/find-all"),
            GET_CUSTOM_CAD = new RequestType("drawing-info/get-by-user-id"),
            GetCustomerInfoDetail = new RequestType("customer-info/get-detail"),
            Home_Detail_Excel = new RequestType("house/get-detail"),
            ZHOUSE_3DHOUSEGETDETAIL = new RequestType("house/get-detail"),
            HouseHistoryList_Excel = new RequestType("houseHistory/list"),
            DrawUIGetCollect = new RequestType("userComponentCollect/listByPassportId"),
            LOGIN = new RequestType("user/login"),
            CMF_SAVE = new RequestType("user/save"),
            API_SendVerificationCode = new RequestType("user/send-verification-code"),
            API_AddUser = new RequestType("user/register"),
            API_ResetPassWord = new RequestType("user/reset-password"),
            API_Out_Login = new RequestType("user/logout"),
            API_Active_Code = new RequestType("user/activate-code"),
            getLoginLatLng = new RequestType("user-location-log/save"),
            user_info_change = new RequestType("user-extend/save"),
            FeedBack = new RequestType("feedback-info/save"),
            HouseSave = new RequestType("house/sync"),
            HOUSE_SYNC = new RequestType("house/sync"),
            SyncHouses = new RequestType("house/sync"),
            Post_SyncHouse = new RequestType("house/sync"),
            Save_Home_Excel = new RequestType("house/save"),
            HousePermit = new RequestType("house/save-orientation"),
            HOUSE_LIST_GET = new RequestType("house/get-list"),
            DelHouse = new RequestType("house/delete"),
            AddHouseHistoryList = new RequestType("houseHistory/batchSave"),
            Post_AddHouseHistory = new RequestType("houseHistory/batchSave"),
            SAVE_CUSTOM_CAD = new RequestType("drawing-info/save"),
            SaveCustomerInfo = new RequestType("customer-info/save"),
            DrawUICollectComponent = new RequestType("userComponentCollect/collect"),
            DrawUICancelCollectComponent = new RequestType("userComponentCollect/unCollect");
    }
}

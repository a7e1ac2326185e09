/*
 * Keeps signed-in session data in PlayerPrefs as JsonUtility JSON strings and defines the
 * serializable request and reply records sent to and received from the server. Token, user info
 * and house list each sit under one fixed key. CAD settings and the 3D guide flag are keyed by the
 * saved user's id, so userInfoSave must have run before those calls. Reply records share a code,
 * message and typed data shape, and nested records such as houseInfoClass appear on both sides.
 * userInfoQuit clears every key, per-user ones included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZHousePlayfabsDataClass
{
	/// <summary>
	/// DeleteAll removes every key the app put in PlayerPrefs, not just the session. The token,
	/// user info, house list, arc flag and every user's CAD and guide entries are all gone
	/// afterwards.
	/// </summary>
	public static void userInfoQuit()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void TokenSave(GetTokenInfoClass m_Token)
	{
		// Overwrites any earlier token. TokenReturn reads it back under the same key string, so
		// the two strings must stay identical.
		PlayerPrefs.SetString("Token", JsonUtility.ToJson(m_Token));

	}

	public static GetTokenInfoClass TokenReturn()
	{

		return JsonUtility.FromJson<GetTokenInfoClass>(PlayerPrefs.GetString("Token"));
	}

	public static void userInfoSave(userInfoClass m_userInfo)
	{
		PlayerPrefs.SetString("userInfo", JsonUtility.ToJson(m_userInfo));
	}
	/// <summary>
	/// Despite the name this only saves; houseListReturn reads the list back. Only fields
	/// JsonUtility can serialize, meaning public fields of Serializable types, survive the round
	/// trip.
	/// </summary>
	public static void houseList(houseListItemClass m_houseList)
	{
		PlayerPrefs.SetString("houseList", JsonUtility.ToJson(m_houseList));
	}

	public static userInfoClass userInfoReturn()
	{
		// SetCAD, GetCAD, SetUserGuidStaus and GetUserGuidOver read .id from this result. Only
		// GetUserGuidOver checks it for null first, so the others need a saved user.
		return JsonUtility.FromJson<userInfoClass>(PlayerPrefs.GetString("userInfo"));
	}
	/// <summary>
	/// 返回第一次打开房间时是否显示圆弧
	/// </summary>
	public static string RoundStateReturn()
	{
		// Holds the string 1 or 0 written by RoundSetPartem, so callers compare strings, not
		// bools.
		return PlayerPrefs.GetString("RoundStateB");

	}
	/// <summary>
	/// 记录是否显示圆弧
	/// </summary>
	public static void RoundSetPartem(bool m_roundState)
	{
		if (m_roundState)
		{
			PlayerPrefs.SetString("RoundStateB", "1");

		}
		else
		{
			PlayerPrefs.SetString("RoundStateB", "0");
		}

	}




	public static houseListItemClass houseListReturn()
	{
		return JsonUtility.FromJson<houseListItemClass>(PlayerPrefs.GetString("houseList"));
	}


	public static void SetCAD(CustomCADClass data)
	{
		// The key is the saved user's id followed by cad, for example id 42 gives 42cad. Each
		// account on the device therefore keeps its own CAD settings.
		PlayerPrefs.SetString(userInfoReturn().id + "cad", JsonUtility.ToJson(data));
	}
	public static CustomCADClass GetCAD()
	{
		return JsonUtility.FromJson<CustomCADClass>(PlayerPrefs.GetString(userInfoReturn().id + "cad"));
	}



	/// <summary>
	/// 用户3D引导完成记录
	/// </summary>
	/// <param name="result"></param>
	public static void SetUserGuidStaus(int result)
	{
		// Stored under id plus Guid3D. GetUserGuidOver treats 0 as finished, so callers pass 0 to
		// mark the guide done.
		PlayerPrefs.SetInt(userInfoReturn().id + "Guid3D", result);
	}
	public static bool GetUserGuidOver()
	{
		// With no saved user, the guide is reported as finished.
		if (userInfoReturn() == null)
		{
			return true;
		}
		// The default of 1 makes a user who never stored a value count as not finished. For
		// example, id 42 with no 42Guid3D key reads 1 and the method returns false.
		int result = PlayerPrefs.GetInt(userInfoReturn().id + "Guid3D", 1);

		if (result == 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

}
/// <summary>
/// Request bodies from here on are filled by callers and turned into JSON, so their field names
/// must match the server's JSON keys exactly.
/// </summary>
[Serializable]
public class userSendVerificationRequestClass
{
	public string ip;
	public string phone;
	public int verificationCode;
	public string verificationCodeType;
}

[Serializable]
public class userRegisterRequestClass
{
	public string ip;
	public string source;
	public string deviceId;
	public string deviceInfo;
	public string phone;
	public string password;
	public string companyName;
}

[Serializable]
public class userRequestClass
{
	public string phone;
	public string password;
	public string source;
	public string ip;
	public string deviceId;
	public string deviceInfo;
}

[Serializable]
public class LoginOutInfo
{
	public string userId;
	public string companyId;
	public string passportId;
	public string deviceInfo;
	public string deviceId;
}

[Serializable]
public class userCompanyRequestClass
{
	public string phone;
	public string passportId;
	public string companyName;
}

[Serializable]
public class userInfoChangeRequestClass
{
	public string userId;
	public string headPortrait;
	public string nickname;
	public string operateBy;
	public string passportId;
	public string companyId;
}

[Serializable]
public class userFeedBackRequestClass
{
	public string content;
	public string deviceInfo;
	public string userId;
	public string operateBy;
	public string passportId;
	public string companyId;
}

[Serializable]
public class houseListRequestClass
{
	public string userId;
	public int pageIndex;
	public int pageSize;
	public string companyId;
	public string passportId;
}

[Serializable]
public class housesSyncRequestClass
{
	/// <summary>
	/// houseInfoList reuses houseInfoClass, the same record the list and detail replies carry, so a
	/// field change there affects every house call.
	/// </summary>
	public List<houseInfoClass> houseInfoList;
}

[Serializable]
public class housesDelRequestClass
{
	public string houseId;
	public string operateBy;
}

[Serializable]
public class customerInfoSaveRequestClass
{
	public customerInfoClass customerInfo;
}

[Serializable]
public class customerInfoClass
{
	public string id = string.Empty;//创建时可不传，修改时必传.
	public string name;
	public string phone;
	public string province;
	public string city;
	public string district;
	public string community;
	public string floor;
	public string houseType;
	public string address;
	public string operateBy;
	public string userId;
	public string decorationBudget;
	public string decorationType;
	public string occupation;
	public string peopleNumber;
	public string lifeRequirement;
	public string comment;
	public string houseId;
	public string houseCreateDate;
}
[Serializable]
public class RequestAppVersionClass
{
	/// <summary>
	/// Sent as android unless the caller overwrites the field.
	/// </summary>
	public string device_type = "android";
}
[Serializable]
public class RequestLocationClass
{
	public string userId;
	public string companyId;
	public string passportId;
	public string lng;
	public string lat;
}


/// <summary>
/// Reply records from here on share one shape: code, message and a data member whose type varies.
/// JsonUtility leaves any key missing from the JSON at its default value.
/// </summary>
[Serializable]
public class customerInfoSaveClass
{
	public customerInfoClass data;
	public int code;
	public string message;
}
[Serializable]
public class customerInfoGetDetailClass
{
	public customerInfoClass data;
	public int code;
	public string message;
}
[Serializable]
public class houseDelClass
{
	public bool data;
	public int code;
	public string message;
}
[Serializable]
public class userBaseClass
{
	public bool data;
	public int code;
	public string message;
}

[Serializable]
public class userRegisterClass
{
	public userInfoClass data;
	public int code;
	public string message;

}
[Serializable]
public class userLoginClass
{
	public userInfoClass data;
	public int code;
	public string message;

}
//用户信息
[Serializable]
public class userInfoClass
{
	public string id;
	public string phone;
	public string headPortrait;
	public string nickname;
	public string passportId;
	public string companyId;
	public string companyName;
	public bool hasPermission;
	public string label;
	public string deviceId;
	public string deviceInfo;
	public List<OperationDTO> operationDTOList;
	/// <summary>
	/// 根据url返回是否有权限
	/// </summary>
	public bool IsExistOperationDTO(string url)
	{
		// A user whose reply carried no operation list gets no permission for any url.
		if (operationDTOList == null)
		{
			return false;
		}
		// Linear scan with an exact, case-sensitive match. For example, a list holding /house/save
		// grants that url but not /House/save.
		foreach (var item in operationDTOList)
		{
			if (item.url.Equals(url))
			{
				return true;
			}
		}
		return false;
	}
}
[Serializable]
public class OperationDTO
{
	public string name;
	public string url;
}

//房源列表接口
[Serializable]
public class houseListClass
{
	public houseListItemClass data;
	public int code;
	public string message;

}

//列表每项的内容
[Serializable]
public class houseListItemClass
{
	/// <summary>
	/// totalPages arrives as a string, so paging code must parse it before comparing it with an int
	/// pageIndex.
	/// </summary>
	public string totalPages;
	public List<houseInfoClass> list;
}

[Serializable]
public class housesSyncClass
{
	public List<housesSyncListClass> data;
	public int code;
	public string message;
}
[Serializable]
public class housesSaveClass
{
	public List<housesSaveListClass> data;
	public int code;
	public string message;
}
[Serializable]
public class housesSyncListClass
{
	public string id;
	public bool syncResult;
}
[Serializable]
public class housesSaveListClass
{
	public string id;
	public string key;
	public bool syncResult;
	public string localId;
	public string figureData;
}
[Serializable]
public class houseDetailClass
{
	public houseInfoClass data;
	public int code;
	public string message;
}

//接口数据信息
[Serializable]
public class houseInfoClass
{
	/// <summary>
	/// 数据库中唯一的id
	/// </summary>
	public int uid;
	/// <summary>
	/// 数据库中的表keyId
	/// </summary>
	public string id;
	public string cid;
	public string province;
	public string city;
	public string district;
	public string community;
	public string floor;
	public string houseType;
	public string threeDData;
	public string threeDDataPath;
	public string thumbnailPath;
	public string localthumbnailPath;
	public string cadPath;
	public string cadData;
	public string fbxPath;
	public string areaInventory;
	public string areaTotal;
	public string address;
	public string createDate;
	public string customerInfoId;
	public string operateBy;
	public string orientation;

	public string userId;
	public string companyId;
	public string passportId;
	public bool isDel;
	public string lng;
	public string lat;

	/// <summary>
	/// 是否被同步
	/// </summary>
	public bool sync = true;
	public string figureData;

}

[Serializable]
public class OrientationClass
{
	public string houseId;
	public string operateBy;
	public string orientation;
}

/// <summary>
/// Here code is a string, unlike the int code of most replies, so comparing it with those needs
/// parsing; owerDataClass follows the same pattern.
/// </summary>
[Serializable]
public class houseDelAndSaveClass
{
	public string data;
	public string code;
	public string message;
}
/// <summary>
/// 业主信息模块
/// </summary>
[Serializable]
public class owerDataClass
{
	public owerDataInfoClass data;
	public string code;
	public string message;
}
[Serializable]
public class owerDataInfoClass
{
	public string id;
	public string name;
	public string phone;
	public string province;
	public string city;
	public string district;
	public string community;
	public string floor;
	public string houseType;
	public string address;
	public string createDate;
	public string operateBy;
	public string userId;
	public string decorationBudget;
	public string decorationType;
	public string occupation;
	public string peopleNumber;
	public string lifeRequirement;
	public string comment;
}

public class appVersionClass
{
	public int code;
	public string message;
	public appVersionInfoClass data;
}
[Serializable]
public class appVersionInfoClass
{
	public string id;
	public string versionName;
	public string versionNumber;
	public string versionDescription;
	public string versionType;
	public string downloadUrl;
	public string deviceType;
	/// <summary>
	/// Kept as a string rather than a bool, so callers test its text.
	/// </summary>
	public string isMandatoryUpgrade;
	public string createBy;
}

[Serializable]
public class GuideClass
{
	public int code;
	public string message;
	public List<GuideInfoClass> data;
}
[Serializable]
public class GuideInfoClass
{
	public string id;
	public string name;
	public string path;
	public string thumbnail;
	public string fileSize;
	public int displayOrder;
}

[Serializable]
public class ActiveCodeClass
{
	public string code;
	public string activateBy;
	public string passportId;
	public string codeType = "zhouse-app";
}
[Serializable]
public class ActiveCodeReturnClass
{
	public int code;
	public string message;
	public ActiveCodeInfoReturnClass data;
}

[Serializable]
public class ActiveCodeInfoReturnClass
{
	public string activateCount;
	public string label;
}

[Serializable]
public class GetTokenPostClass
{
	public string phone;
	public string clientId = "YOUR_CLIENT_ID";
	public string clientSecret = "YOUR_CLIENT_SECRET";
}
[Serializable]
public class GetTokenInfoClass
{
	public string access_token;
	public string token_type;
	/// <summary>
	/// expires_in is stored as a string, and TokenSave saves the record as is, so any expiry
	/// arithmetic has to parse it first.
	/// </summary>
	public string expires_in;
	public string scope;
}
[Serializable]
public class GetTokenClass
{
	public int code;
	public string message;
	public GetTokenInfoClass data;
}
[Serializable]
public class CustomCADClass
{
	public string id;
	public string Title;
	public string Company;
	public string Address;
	public string Phone;
	public string Number;
	public string DesignerName;
	public string DesignerPhone;
	public string Remark;
	public string userId;
	public string companyId;
	public string passportId;
}

[Serializable]
public class CustomCADSaveClass
{
	public CustomCADClass data;
	public int code;
	public string message;
}

[Serializable]
public class ShopStoreClass
{
	public string data;
	public int code;
	public string message;
}

[Serializable]
public class HouseHistoryList
{
	public string houseId;
	public string threeDDate;
	public int isValid;
	public string passportId;
}

[Serializable]
public class HouseHistoryListAction
{
	public List<HouseHistoryInfo> data;
	public int code;
	public string message;
}
[Serializable]
public class HouseHistoryListInfo
{
	public List<HouseHistoryInfo> list;
}

[Serializable]
public class HouseHistoryInfo
{
	public string id;
	public string houseId;
	public string deviceId;
	public string threeDData;
}



[Serializable]
public class AddHouseHistoryList
{
	public string id;
	public string houseId;
	public string deviceId;
	/// <summary>
	/// Groups history entries for one house and device, and each HouseHistory carries its own
	/// createTimestamp string and int isValid flag.
	/// </summary>
	public List<HouseHistory> houseHistoryDTOList;
}

[Serializable]
public class HouseHistory
{
	public string createTimestamp;
	public int isValid;
	public string threeDData;
}

[Serializable]
public class HouseHistoryIds
{
	public List<string> data;
}
[Serializable]
public class ComponentCollectDto
{
	public string houseComponentCode;
	public string passportId;
	public string userId;
	public string companyId;
}
[Serializable]
public class ComponentCollectCallback
{
	public ComponentDataInfo data;
	public int code;
	public string message;
}
[Serializable]
public class ComponentDataInfo
{
	public string houseComponentCode;
	public int isCollected;
	public string passportId;
	public string userId;
	public string companyId;
	public string operateBy;
}

[Serializable]
public class ComponentListCallback
{
	public List<ComponentDataInfo> data;
	public int code;
	public string message;
}

[Serializable]
public class CopyFiureInfo
{
	/// <summary>
	/// All four values are strings, scale and rotation included, so readers must parse them before
	/// use.
	/// </summary>
	public string figurePath;
    public string figureScale;
	public string localFigurePath;
    public string figreRotation;
}

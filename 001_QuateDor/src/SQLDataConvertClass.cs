/*
 * Maps house and customer records to and from their SQLite row classes, copying each property by
 * name into a new object. The ToSql methods always set uid to 0 and take the sync flag from the
 * caller rather than from the source. The reverse methods build a new in-memory object from a
 * stored row. All methods are static and the class keeps no state.
 */
using QuateDor.ZHouse.Data;

public class SQLDataConvertClass  {
	
	/// <summary>
	/// Empty constructor; every method is static, so no instance is needed to convert anything.
	/// </summary>
	public SQLDataConvertClass () {
	}

	/// <summary>
	/// Builds a new row from the in-memory house. orientation, isDel, companyId, passportId,
	/// createtype and localId are never assigned here, so they keep their defaults: null for the
	/// strings and false for isDel.
	/// </summary>
	public static houselistData ToSqlHouselistData (houseInfoClass m_houseInfoClass, bool m_sync) {
		
		return new houselistData {
			uid = 0, 
			id                  		= m_houseInfoClass.id,
			province            		= m_houseInfoClass.province,  	//省份
			city                		= m_houseInfoClass.city,      	//城市
			district            		= m_houseInfoClass.district,  	//区县
			community           		= m_houseInfoClass.community, 	//小区
			floor               		= m_houseInfoClass.floor, 		//楼层
			houseType           		= m_houseInfoClass.houseType,	//户型
			threeDData          		= m_houseInfoClass.threeDData,	//三维结果
			threeDDataPath      		= m_houseInfoClass.threeDDataPath,//上传结果路径
			thumbnailPath       		= m_houseInfoClass.thumbnailPath,//上传结果路径
			localthumbnailPath  		= m_houseInfoClass.localthumbnailPath,//上传结果路径
			cadPath    			        = m_houseInfoClass.cadPath,//上传结果路径
			cadData                     = m_houseInfoClass.cadData,//CAD结果
			fbxPath             		= m_houseInfoClass.fbxPath,//FBX文件路径
			areaInventory       		= m_houseInfoClass.areaInventory,//面积
			areaTotal           		= m_houseInfoClass.areaTotal,   //总面积
			address             		= m_houseInfoClass.address,		//详细地址
			createDate          		= m_houseInfoClass.createDate, 	//3D日期
			customerInfoId      		= m_houseInfoClass.customerInfoId, //客户
			operateBy           		= m_houseInfoClass.operateBy,	//操作人名称
			userId              		= m_houseInfoClass.userId,		//操作人id
			sync                		= m_sync,						//同步状态
			lat                 		= m_houseInfoClass.lat,     	//纬度
			lng                 		= m_houseInfoClass.lng    		//经度
		};
	}

	/// <summary>
	/// Reverse of ToSqlHouselistData. Unlike that method, it copies uid, so an object read from the
	/// table keeps the key of its row.
	/// </summary>
	public static houseInfoClass TohouseListItemInfo (houselistData m_houseList) {
		
		houseInfoClass myHouseList = new houseInfoClass ();
		myHouseList.uid = m_houseList.uid;
		myHouseList.id = m_houseList.id;           
		myHouseList.province = m_houseList.province;  	//省份
		myHouseList.city = m_houseList.city;      	//城市
		myHouseList.district = m_houseList.district;  	//区县
		myHouseList.community = m_houseList.community; 	//小区
		myHouseList.floor = m_houseList.floor; 		//楼层
		myHouseList.houseType = m_houseList.houseType;	//户型
		myHouseList.threeDData = m_houseList.threeDData;	//三维结果
		myHouseList.threeDDataPath = m_houseList.threeDDataPath;//上传结果路径
		myHouseList.thumbnailPath = m_houseList.thumbnailPath;//上传结果路径
		myHouseList.localthumbnailPath = m_houseList.localthumbnailPath;//上传结果路径
		myHouseList.cadPath = m_houseList.cadPath;//上传结果路径
		myHouseList.cadData = m_houseList.cadData;//CAD结果
		myHouseList.fbxPath = m_houseList.fbxPath;//FBX文件路径
		myHouseList.areaInventory = m_houseList.areaInventory;//面积
		myHouseList.areaTotal = m_houseList.areaTotal;   //总面积
		myHouseList.address = m_houseList.address;		//详细地址
		myHouseList.createDate = m_houseList.createDate; 	//3D日期
		myHouseList.customerInfoId = m_houseList.customerInfoId; //客户
		myHouseList.operateBy = m_houseList.operateBy;	//操作人名称
		myHouseList.userId = m_houseList.userId;		//操作人id
		// Copied from the stored row, so the object reports whether that row was marked as synced.
		myHouseList.sync = m_houseList.sync;						//同步状态
		myHouseList.lat = m_houseList.lat;     	//纬度
		myHouseList.lng = m_houseList.lng;    		//经度
		myHouseList.createDate = m_houseList.createDate;
		return myHouseList;
	}
	/// <summary>
    /// 转换为sql的customerInfoData类
    /// </summary>
    public static customerInfoData ToSqlCustomerInfoData(customerInfoClass m_customerInfoClass, bool m_sync)
    {
		// Follows the same pattern as the house mapping: uid is fixed at 0 and sync comes from
		// m_sync. houseId and houseCreateDate are copied along with the customer's own fields.
		return new customerInfoData
		{
			uid = 0,
            id = m_customerInfoClass.id,		//id
            name = m_customerInfoClass.name,		//客户名称
            phone = m_customerInfoClass.phone, //	手机号
            province = m_customerInfoClass.province,		//省id
            city = m_customerInfoClass.city,		//市id
            district = m_customerInfoClass.district,		//区id
            community = m_customerInfoClass.community,  	//小区id
            floor = m_customerInfoClass.floor,			//楼层
            houseType = m_customerInfoClass.houseType,	//户型
            address = m_customerInfoClass.address,			//详细地址
            operateBy = m_customerInfoClass.operateBy,		//操作人
            userId  = m_customerInfoClass.userId,		//操作人id
            decorationBudget = m_customerInfoClass.decorationBudget,	//装修预算
            decorationType = m_customerInfoClass.decorationType,		//装修风格
            occupation = m_customerInfoClass.occupation,  				//职业
            peopleNumber = m_customerInfoClass.peopleNumber,			//使用人数
            lifeRequirement = m_customerInfoClass.lifeRequirement,		//生活要求
			sync			= m_sync,        //同步状态
            comment = m_customerInfoClass.comment,   //备注
            houseId = m_customerInfoClass.houseId,
            houseCreateDate = m_customerInfoClass.houseCreateDate
        };
    }

	/// <summary>
    /// 转换为customerInfoClass类
    /// </summary>
    public static customerInfoClass ToCustomerInfo(customerInfoData m_customerInfoData)
    {
		// Builds the in-memory customer from a stored row. The row's uid and sync are not assigned
		// to the result, so they do not carry over; every other field listed is copied.
		return new customerInfoClass{
			houseCreateDate = m_customerInfoData.houseCreateDate,
			id = m_customerInfoData.id,		//id
			name = m_customerInfoData.name,		//客户名称
			phone = m_customerInfoData.phone, //	手机号
			province = m_customerInfoData.province,		//省id
			city = m_customerInfoData.city,		//市id
			district = m_customerInfoData.district,		//区id
			community = m_customerInfoData.community,  	//小区id
			floor = m_customerInfoData.floor,			//楼层
			houseType = m_customerInfoData.houseType,	//户型
			address = m_customerInfoData.address,			//详细地址
			operateBy = m_customerInfoData.operateBy,		//操作人
			userId  = m_customerInfoData.userId,		//操作人id
			decorationBudget = m_customerInfoData.decorationBudget,	//装修预算
			decorationType = m_customerInfoData.decorationType,		//装修风格
			occupation = m_customerInfoData.occupation,  				//职业
			peopleNumber = m_customerInfoData.peopleNumber,			//使用人数
			lifeRequirement = m_customerInfoData.lifeRequirement,		//生活要求
			comment = m_customerInfoData.comment,   //备注
			houseId = m_customerInfoData.houseId
		};
            
        
    }
}

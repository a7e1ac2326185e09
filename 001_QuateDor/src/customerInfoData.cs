using SQLite4Unity3d;

/// <summary>
/// 客户信息在本地数据库中的一行，sync为是否已同步到服务器
/// </summary>
public class customerInfoData
{
    [PrimaryKey, AutoIncrement]
    public int uid { get; set; }
    public string id { get; set; }
    public string name { get; set; }
    public string phone { get; set; }
    public string province { get; set; }
    public string city { get; set; }
    public string district { get; set; }
    public string community { get; set; }
    public string floor { get; set; }
    public string houseType { get; set; }
    public string address { get; set; }
    public string operateBy { get; set; }
    public string userId { get; set; }
    public string decorationBudget { get; set; }
    public string decorationType { get; set; }
    public string occupation { get; set; }
    public string peopleNumber { get; set; }
    public string lifeRequirement { get; set; }
    public bool sync { get; set; }
    public string comment { get; set; }
    public string houseId { get; set; }
    public string houseCreateDate { get; set; }
}

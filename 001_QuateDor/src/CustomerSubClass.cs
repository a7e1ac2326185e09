//客户信息选项文字
public class CustomerSubClass
{
    /// <summary>
    /// Each array's position is its option index, so index 2 of BedRoomStr is "2室".
    /// </summary>
    private string[] BedRoomStr = new string[] { "0室", "1室", "2室", "3室", "4室" };
    private string[] LiveRoomStr = new string[] { "0厅", "1厅", "2厅", "3厅", "4厅" };
    private string[] TolletRoomStr = new string[] { "0卫", "1卫", "2卫", "3卫" };
    private string[] Decoration = new string[] { "毛坯房子", "改造房" };
    private string[] familyMember = new string[] { "2人以下", "3人", "4人", "5人", "6人以上" };
    private string[] OwerOccupation = new string[] { "公司职员", "教师", "医生", "艺术家", "运动员", "企业家", "其他" };

    /// <summary>
    /// Every option type goes through ReturnBenRoom; for example (2, BedRoom) yields "2室" and (1,
    /// Decoration) yields "改造房".
    /// </summary>
    public string ReturnSelectStr(int m_index, CustomerReturnType m_customerReturnType)
    {
        return ReturnBenRoom(m_index, m_customerReturnType);
    }

    public string ReturnBenRoom(int m_index, CustomerReturnType m_customerReturntype)
    {
        string result = string.Empty;
        // An index below 0 or above 7 yields string.Empty. Within that range the index must also
        // be below the chosen array's length, which is four to seven entries.
        if (m_index >= 0 && m_index <= 7)
        {
            result = ReturnTypeStr(m_customerReturntype)[m_index];
        }
        return result;
    }

    private string[] ReturnTypeStr(CustomerReturnType m_customerReturntype)
    {
        // An enum value with no case below leaves this empty array.
        string[] result = new string[0];
        switch (m_customerReturntype)
        {
            case CustomerReturnType.BedRoom:
                result = BedRoomStr;
                break;
            case CustomerReturnType.liveRoom:
                result = LiveRoomStr;
                break;
            case CustomerReturnType.Tollet:
                result = TolletRoomStr;
                break;
            case CustomerReturnType.Decoration:
                result = Decoration;
                break;
            case CustomerReturnType.familyMember:
                result = familyMember;
                break;
            case CustomerReturnType.OwerOccupation:
                result = OwerOccupation;
                break;
        }
        return result;
    }
}

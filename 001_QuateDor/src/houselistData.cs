/*
 * Defines the row shape of the house-list table for SQLite4Unity3d, where each public property
 * maps to a column. uid is the database-generated key, and nearly every other field is stored as a
 * string, including coordinates and areas.
 */
using UnityEngine;
using UnityEngine.UI;
using SQLite4Unity3d;

public class houselistData {

    /// <summary>
    /// SQLite creates instances through this public parameterless constructor when it reads rows.
    /// </summary>
    public houselistData()
    {

    }
    /// <summary>
    /// The database assigns uid. It is separate from the string id copied from the in-memory house.
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.AutoIncrement]
    public int uid { get; set; }
    public string id { get; set; }

    public string province { get; set; }
    public string city { get; set; }
    public string district { get; set; }
    public string community { get; set; }
    public string floor { get; set; }
    public string houseType { get; set; }
    public string threeDData { get; set; }
    public string threeDDataPath { get; set; }
    public string thumbnailPath { get; set; }//主图
    public string localthumbnailPath { get; set; }
    public string cadPath { get; set; }
    public string cadData { get; set; }
    public string fbxPath { get; set; }
    public string areaInventory { get; set; }
    public string areaTotal { get; set; }
    public string address { get; set; }
    public string createDate { get; set; }
    public string orientation { get; set; }
    public string customerInfoId { get; set; }
    public string operateBy { get; set; }
    public string userId { get; set; }
    /// <summary>
    /// ToSqlHouselistData never sets isDel, so rows it builds have isDel false.
    /// </summary>
    public bool isDel { get; set; }
    public bool sync { get; set; }
    /// <summary>
    /// lng and lat are stored as text, not as numbers.
    /// </summary>
    public string lng { get; set; }
    public string lat { get; set; }
    public string companyId { get; set; }
    public string passportId { get; set; }
    public string createtype { get; set; }

    public string localId { get; set; } //本地ID
}

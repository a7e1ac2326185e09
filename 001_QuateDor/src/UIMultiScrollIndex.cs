/*
 * One row of the house list. Tapping the row opens MyHouse with its record, and the delete button
 * opens a shared confirm box whose Ok sends a delete request to the server. On a confirmed
 * success, or on any failed request, the house is removed from the local houselistData database
 * and the file cache. It is also dropped from the parent UIInit's list, and the list is rebuilt. A
 * success reply whose data flag is false only shows a message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;
public class UIMultiScrollIndex : ZHouseHttpBest
{
    private int _index;
    private string _name;
    private string _num;
    public RawImage _houseImage;
    public Text houseName;
    public Text creatTime;
    private Button btnDelete;
    public GameObject ParentG;
    private houseInfoClass myHouseData;
    public GameObject noDataGroupG;
    /// <summary>
    /// Called on each fill from UIInit. The title joins community and floor with a space;
    /// createDate is parsed by Convert.ToDateTime, which throws on unparsable text, and shown like
    /// 03-07 14:05.
    /// </summary>
    public void initData(houseInfoClass m_houseData)
    {
        myHouseData = m_houseData;
        houseName.text = m_houseData.community + " " + m_houseData.floor;
        creatTime.text = Convert.ToDateTime(m_houseData.createDate).ToString("MM-dd HH:mm");

        btnDelete = this.transform.Find("BtnDelete").GetComponent<Button>();
        btnDelete.onClick.AddListener(OnDeleteHouse);
    }

    private void OnDeleteHouse()
    {
        // The confirm box is found under the root by a fixed path; without it, delete does
        // nothing. Handlers are assigned, not added, so each opening binds Ok to this row.
        Transform msgBox = transform.root.Find("NormalRoot/HouseList(Clone)/MessageBox");
        if (msgBox == null)
            return;
        EventTriggerListener.Get(msgBox.Find("Background/Ok").gameObject).onClick = (go) =>
        {
            msgBox.gameObject.SetActive(false);
            DeleteHouse();
        };

        EventTriggerListener.Get(msgBox.Find("Background/Cancle").gameObject).onClick = (go) =>
        {
            msgBox.gameObject.SetActive(false);
        };

        msgBox.gameObject.SetActive(true);
    }

    public void click_onclick()
    {
        UIPage.ShowPage<MyHouse>(myHouseData);
    }


    private void DeleteHouse()
    {

        // The request carries the house id and the current user's id as operateBy; any non-success
        // code goes to OnDeleteHouseFail.
        housesDelRequestClass m_houseDel = new housesDelRequestClass();
        m_houseDel.houseId = myHouseData.id;
        m_houseDel.operateBy = ZHousePlayfabsDataClass.userInfoReturn().id;

        HttpManager.RequestPost(RequestType.DelHouse, JsonUtility.ToJson(m_houseDel), (response) =>
          {

              if (response.Code == HttpRequestStates.Success)
              {
                  OnDeleteHouseSuccess(response.Data);
              }
              else
              {
                  OnDeleteHouseFail();
              }

          });
    }

    /// <summary>
    /// The house is removed locally even though the request failed. A non-empty id removes the row
    /// by id along with the cached thumbnail; otherwise the row is matched by its thumbnail path.
    /// </summary>
    private void OnDeleteHouseFail()
    {
        if (myHouseData.id != string.Empty)
        {
            DataService m_ds = new DataService("houselistData.db");
            m_ds.DelObject<houselistData>("id = '" + UIInit.EscapeSql(myHouseData.id) + "'");
            string m_LocalPath = HouseSnapshoot.GetLocalThumnitPath(myHouseData.localthumbnailPath);
            if (!string.IsNullOrEmpty(m_LocalPath))
            {
                FileCache.DelFileDataCache(m_LocalPath);
            }
            m_ds.CloseDB();
        }
        else if (myHouseData.localthumbnailPath != null)
        {
            DataService m_ds = new DataService("houselistData.db");
            houselistData m_HouseListData = m_ds.GetHouseListBylocalthumbnailPath(myHouseData.localthumbnailPath);
            m_ds.DelObject<houselistData>("localthumbnailPath = '" + UIInit.EscapeSql(myHouseData.localthumbnailPath) + "'");
            m_ds.CloseDB();
            FileCache.DelFileDataCache(myHouseData.localthumbnailPath);
            if (m_HouseListData.fbxPath != null)
            {
                if (!m_HouseListData.fbxPath.Contains("http://"))
                {
                    FileCache.DelFileDataCache(m_HouseListData.fbxPath);
                }
            }
            if (m_HouseListData.threeDDataPath != null)
            {
                if (!m_HouseListData.threeDDataPath.Contains("http://"))
                {
                    FileCache.DelFileDataCache(m_HouseListData.threeDDataPath);
                }
            }
        }
        // Removing the record and calling Init again rebuilds the whole list; an emptied list
        // shows noDataGroupG.
        if (ParentG.GetComponent<UIInit>().houseDataList.Contains(myHouseData))
        {
            ParentG.GetComponent<UIInit>().houseDataList.Remove(myHouseData);
        }
        ParentG.GetComponent<UIInit>().Init(ParentG.GetComponent<UIInit>().houseDataList, noDataGroupG);
    }

    private void OnDeleteHouseSuccess(string json)
    {
        houseDelClass m_houseDel = JsonUtility.FromJson<houseDelClass>(json);
        // The server's data flag decides: when it is false, nothing is removed and a debug message
        // is shown.
        if (m_houseDel.data)
        {
            if (myHouseData.id != null)
            {
                DataService m_ds = new DataService("houselistData.db");
                m_ds.DelObject<houselistData>("id = '" + UIInit.EscapeSql(myHouseData.id) + "'");
                string m_LocalPath = HouseSnapshoot.GetLocalThumnitPath(myHouseData.localthumbnailPath);
                if (!string.IsNullOrEmpty(m_LocalPath))
                {
                    FileCache.DelFileDataCache(m_LocalPath);
                }
                
                m_ds.CloseDB();
            }
            else if (myHouseData.localthumbnailPath != null)
            {
                DataService m_ds = new DataService("houselistData.db");
                m_ds.DelObject<houselistData>("localthumbnailPath = '" + UIInit.EscapeSql(myHouseData.localthumbnailPath) + "'");
                FileCache.DelFileDataCache(HouseSnapshoot.GetLocalThumnitPath(myHouseData.localthumbnailPath));
                m_ds.CloseDB();
            }
            if (ParentG.GetComponent<UIInit>().houseDataList.Contains(myHouseData))
            {
                ParentG.GetComponent<UIInit>().houseDataList.Remove(myHouseData);
            }
            ParentG.GetComponent<UIInit>().Init(ParentG.GetComponent<UIInit>().houseDataList, noDataGroupG);
        }
        else
        {
            UIPage.ShowPage<DebugShow>("删除失败！");
        }
    }
}

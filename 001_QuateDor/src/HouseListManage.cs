/*
 * Holds details of one server-side house. GethouseDetail fetches the house by id and, on success,
 * remembers the id and the parsed data. OnDeleteHouseSuccess removes that remembered id from the
 * local house-list database once the server reports the deletion succeeded. Release clears both
 * fields.
 */
using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;





public class HouseListManage : Singleton<HouseListManage>
{
    houseInfoClass currentUseData;
    string fristHouseListID = string.Empty;

    private houseInfoClass GetCurrentUseData()
    {
        return currentUseData;
    }

    private string GetFristHouseListID()
    {
        return fristHouseListID;
    }

    private void Release()
    {
        fristHouseListID = string.Empty;
        currentUseData = null;
    }




    private void GethouseDetail(string id)
    {

        List<HttpGetParams> values = new List<HttpGetParams>
        {
            new HttpGetParams("id", id)
        };
        HttpManager.RequestGet(RequestType.ZHOUSE_3DHOUSEGETDETAIL, response =>
        {
            if (response.Code == HttpRequestStates.Success)
            {
                // The id is recorded only on a successful response, so a failed request keeps the
                // previous id and data.
                fristHouseListID = id;
                Debug.Log("获取户型详情");
                houseDetailClass houseDetailList = JsonUtility.FromJson<houseDetailClass>(response.Data);
                currentUseData = houseDetailList.data;



            }
            else
            {
                Debug.Log("连接服务器失败");
            }
        }, values);
    }

    void DeleteHouse()
    {
    }

    void OnDeleteHouseSuccess(string json)
    {
        houseDelClass data = JsonUtility.FromJson<houseDelClass>(json);
        if (data.data)
        {
            if (fristHouseListID != null)
            {
                DataService ds = new DataService("houselistData.db");
                // Single quotes are doubled so the id can sit inside the SQL string literal.
                ds.DelObject<houselistData>("id = '" + fristHouseListID.Replace("'", "''") + "'");
                ds.CloseDB();
            }
        }
        else
        {
            UIControl.UIPage.ShowPage<DebugShow>("删除失败！");
        }
    }






}

/*
 * Drives the scrolling house list: Init hands the records to the recycling UIWarpContent and
 * registers onInitializeItem, which fills each visible row and loads its thumbnail. A thumbnail
 * comes from the local file when one exists, otherwise from the remote thumbnailPath. A downloaded
 * thumbnail is then saved locally, and its path is written to the houselistData database. Textures
 * are kept per data index so rows scrolled back into view reuse them, and Start opens the database
 * that OnDestroy closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using UIControl;

public class UIInit : ZHouseHttpBest
{
    private UIWarpContent warpContent;
    public List<houseInfoClass> houseDataList;
    /// <summary>
    /// One slot per houseDataList index, null until loaded; Init reallocates it, which drops all
    /// cached textures.
    /// </summary>
    private Texture[] houseImage;
    private DataService ds;
    private bool IsRunInIpad;
    // Use this for initialization
    void Start()
    {
        ds = new DataService("houselistData.db");
    }

    void OnDestroy()
    {
        if (ds != null)
        {
            ds.CloseDB();
        }
    }

    /// <summary>
    /// Doubles single quotes so the value fits inside a '...' SQL literal, e.g. O'Neil becomes
    /// O''Neil; null stays null.
    /// </summary>
    internal static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    public void Init(List<houseInfoClass> m_UIMultiScrollItem, GameObject m_noDataGroup)
    {
        if (m_UIMultiScrollItem.Count == 0)
        {
            m_noDataGroup.SetActive(true);
        }
        if (warpContent != null)
        {
            warpContent.DelList();
        }
        warpContent = gameObject.transform.GetComponentInChildren<UIWarpContent>();
        warpContent.DelList();
        StopAllCoroutines();
        if (!BlueToothDataCall.IsRunInIpad)
        {
            warpContent.content.GetComponent<RectTransform>().localPosition = new Vector3(40, 0, 0);
        }
        houseDataList = m_UIMultiScrollItem;
        // The callback and the texture array are set before warpContent.Init so any row it lays
        // out can be filled at once.
        warpContent.onInitializeItem = onInitializeItem;
        houseImage = new Texture[m_UIMultiScrollItem.Count];
        warpContent.Init(m_UIMultiScrollItem.Count);
    }

    void onInitializeItem(GameObject go, int dataIndex)
    {
        go.GetComponent<UIMultiScrollIndex>().initData(houseDataList[dataIndex]);
        // Loads are keyed by go.name rather than the object, because UIWarpContentItem renames a
        // reused row to its new index.
        if (houseImage[dataIndex])
        {
            go.GetComponent<UIMultiScrollIndex>()._houseImage.texture = houseImage[dataIndex];
        }
        else
        {
            string m_LocalPath = HouseSnapshoot.GetLocalThumnitPath(houseDataList[dataIndex].localthumbnailPath);
            if (!HouseSnapshoot.IsExistThumbnail(m_LocalPath))
            {
                StartCoroutine(loadphotoImageURL(dataIndex, houseDataList[dataIndex].thumbnailPath, go.name));
            }
            else
            {
                StartCoroutine(loadLocalPhotoImageURL(dataIndex, m_LocalPath, go.name));
            }
        }
    }

    private IEnumerator loadLocalPhotoImageURL(int m_index, string m_Url, string m_gamName)
    {
        GameObject m_gam;
        // Alpha 0 hides the texture left over from the row's previous index until the new one
        // arrives.
        if (transform.Find("Viewport/Content/" + m_gamName))
        {
            m_gam = transform.Find("Viewport/Content/" + m_gamName).gameObject;
            m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color = new Color(m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.r, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.g, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.b, 0);
        }
        WWW _TextureData = new WWW("file://" + m_Url);
        #region URL加载
        yield return _TextureData;
        if (_TextureData.error == null)
        {
            // The texture is stored even if the row is gone, so the next fill of this index uses
            // it. Finding the row again by name after the wait skips a row that has since been
            // reused for another index.
            houseImage[m_index] = _TextureData.texture;
            if (transform.Find("Viewport/Content/" + m_gamName))
            {
                m_gam = transform.Find("Viewport/Content/" + m_gamName).gameObject;
                m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color = new Color(m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.r, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.g, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.b, 1);
                m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.texture = houseImage[m_index];
            }
        }
        else
        {
            UIPage.ShowPage<DebugShow>("本地缩略图加载失败:" + m_Url);
        }
        #endregion
    }

    private IEnumerator loadphotoImageURL(int m_index, string m_Url, string m_gamName)
    {
        GameObject m_gam;
        if (transform.Find("Viewport/Content/" + m_gamName))
        {
            m_gam = transform.Find("Viewport/Content/" + m_gamName).gameObject;
            m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color = new Color(m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.r, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.g, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.b, 0);
        }
        // The query asks the image host for a fixed 280 by 210 resize instead of the full image.
        WWW _TextureData = new WWW(m_Url + "?x-oss-process=image/resize,m_fixed,h_210,w_280");
        #region URL加载
        yield return _TextureData;
        if (_TextureData.error == null)
        {
            houseImage[m_index] = _TextureData.texture;
            if (transform.Find("Viewport/Content/" + m_gamName))
            {
                m_gam = transform.Find("Viewport/Content/" + m_gamName).gameObject;
                m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color = new Color(m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.r, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.g, m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.color.b, 1);
                m_gam.GetComponent<UIMultiScrollIndex>()._houseImage.texture = houseImage[m_index];
                if (!HouseSnapshoot.IsExistThumbnail(houseDataList[m_index].localthumbnailPath))
                {
                    houseDataList[m_index].localthumbnailPath = http_NoNet_PutObject(_TextureData.bytes, FileEnum.Thumbnail, ZHousePlayfabsDataClass.userInfoReturn().id, "" + houseDataList[m_index].id);
                    houseDataList[m_index].localthumbnailPath = houseDataList[m_index].localthumbnailPath.Replace("file://", string.Empty);
                    ds.UpdateObject<houselistData>("localthumbnailPath='" + EscapeSql(houseDataList[m_index].localthumbnailPath) + "'", "id = '" + EscapeSql(houseDataList[m_index].id) + "'");
                }
            }
        }
        #endregion
    }
}

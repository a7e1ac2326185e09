/*
 * Confirmation dialog for a deletion. Init sets an optional title and two callbacks. Either button
 * closes the Delete_Panel page first, then passes the stored Hashtable, which may be null, to the
 * matching callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 删除设计
/// </summary>
public class DeleteComponent : MonoBehaviour
{

    private DeleteComponnetDelegate m_Cancel;//取消回调
    private DeleteComponnetDelegate m_SubmitDelete;//确定回调

    Hashtable m_value;

    public void Init(string titleStr = null, DeleteComponnetDelegate cancel = null, DeleteComponnetDelegate submit = null,Hashtable hash=null)
    {
        // A null title keeps the text the dialog already shows.
        if (titleStr != null)
        {
            transform.Find("DeleteComponent_Panel/Title_Text").GetComponent<Text>().text = titleStr;
        }
        m_Cancel = cancel;
        m_SubmitDelete = submit;
        m_value = hash;
    }
    /// <summary>
    /// 确定删除
    /// </summary>
    public void OnSubmitClick()
    {
        UIControl.UIPage.ClosePage<Delete_Panel>();
        if (m_SubmitDelete != null)
        {
            m_SubmitDelete(m_value);
        }
    }

    public void OnCancelClick()
    {
        UIControl.UIPage.ClosePage<Delete_Panel>();
        if (m_Cancel != null)
        {
            m_Cancel(m_value);
        }
    }


}

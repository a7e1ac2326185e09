/*
 * Hands out pooled UI objects from the "UIText", "FacadeSize" and "SeeAboutBtn" pools and moves
 * them under containers exposed by UIManager.Instance, so UIManager's Awake must run first. Number
 * and room labels share one pool and differ only in their parent, Sizes or Names.
 */
using UnityEngine;
using UnityEngine.UI;

///生成UI模板
public class TemplateUI : Singleton<TemplateUI>
{
	///新建数字标签
	public  Text NewNumberLabel()
	{
		GameObject label=MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("UIText",Vector3.zero,Quaternion.identity);
		label.transform.SetParent(UIManager.Instance.Sizes,false);
		return label.GetComponent<Text>();
	}

	public  Text NewRoomLabel()
	{
		GameObject label=MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("UIText",Vector3.zero,Quaternion.identity);
		label.transform.SetParent(UIManager.Instance.Names,false);
		return label.GetComponent<Text>();
	}
	
	/// <summary>
	/// Unlike the other methods this leaves the pooled object's parent unchanged, so the caller
	/// must place it.
	/// </summary>
	public  GameObject NewFacadeSize()
	{
		GameObject number=MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("FacadeSize",Vector3.zero,Quaternion.identity);
		return number;
	}

	public  GameObject NewSeeAboutButton()
	{
		GameObject doorSeeAboutButton=MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("SeeAboutBtn",Vector3.zero,Quaternion.identity);
		doorSeeAboutButton.transform.SetParent(UIManager.Instance.SeeAbouts,false);
		return doorSeeAboutButton;
	}
}

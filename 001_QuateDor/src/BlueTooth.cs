/*
 * Only holds three inspector-set transforms; its Awake does nothing.
 */
using UnityEngine;
using UIControl;
using UnityEngine.UI;

public class BlueTooth : MonoBehaviour {

	public Transform list;
	public Transform listparent;
	public Transform BlueG;


	void Awake()
	{
	}

}

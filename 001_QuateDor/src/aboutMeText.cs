/*
 * Once at start, prefixes the attached Text with leading spaces to indent it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutMeText : MonoBehaviour
{
	void Start()
	{
		string conText = this.gameObject.GetComponent<Text>().text;
		conText = "　　" + conText;
		this.gameObject.GetComponent<Text>().text = conText;
	}
}

/*
 * The countdown beside the "get verification code" button: init hides the button and counts
 * TimeCount down from 60 seconds; when the count ends, or CancalRun stops it, the button is back.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunTimeText : MonoBehaviour
{
    private const float Seconds = 60f;
    private float left;

    public void init()
    {
        left = Seconds;
        ShowCount(true);
    }

    public void CancalRun()
    {
        left = 0f;
        ShowCount(false);
    }

    private void Update()
    {
        if (left <= 0f)
        {
            return;
        }
        left -= Time.deltaTime;
        if (left <= 0f)
        {
            CancalRun();
        }
        else
        {
            ShowCount(true);
        }
    }

    private void ShowCount(bool counting)
    {
        Transform count = transform.Find("TimeCount");
        count.GetComponent<Text>().text = Mathf.CeilToInt(left) + "s";
        count.gameObject.SetActive(counting);
        transform.Find("getVerNumber").gameObject.SetActive(!counting);
    }
}

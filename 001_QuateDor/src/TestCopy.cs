/*
 * Opens the texture editor page when the 0 key is pressed.
 */
using UnityEngine;
public class TestCopy : MonoBehaviour 
{
    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            UIControl.UIPage.ShowPage<TexTureEdite>();
        }
    }
}

/*
 * Keyboard shortcuts for the user guide, checked every frame: K goes to the next step, P closes, L
 * skips and O opens the UserGuide singleton.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            UserGuide.Instance.NextStep();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            UserGuide.Instance.Close();
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            UserGuide.Instance.Skip();
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            UserGuide.Instance.Open();
        }
    }
}

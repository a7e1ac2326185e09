/*
 * Closes the input window and state panel under this object when Escape is pressed. Start caches
 * both panels by child path and sets Instance.
 */
using UnityEngine;
using DG.Tweening;

public class FigureHelper : MonoBehaviour {

    public static FigureHelper Instance;

    Transform inputKeyPanle;
    Transform statePanle;
    Texture2D shotTexture;


    public void Start()
    {
        Instance = this;
        inputKeyPanle = transform.Find("InputPanleBg/Inputwindow");
        statePanle = transform.Find("StatePanle");

    }

    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            CancleBut();

        }
    }


    /// <summary>
    /// Hides whichever of the two panels is active.
    /// </summary>
    void CancleBut()
    {
        if(inputKeyPanle.gameObject.activeSelf)
        {
            inputKeyPanle.gameObject.SetActive(false);
        }
        if(statePanle.gameObject.activeSelf)
        {
            statePanle.gameObject.SetActive(false);
        }
    }





}

/*
 * On Awake, points this object's Camera at the iPad or phone render texture by device type, and
 * leaves the target unchanged when that texture is unassigned.
 */
using UnityEngine;
public class SelectCameraRenderTexture : MonoBehaviour {
    public RenderTexture ipdaTexture;
    public RenderTexture phoneTexture;
 
    void Awake () {
		if(Init.IsRunInIpad&&ipdaTexture)
        {

            GetComponent<Camera>().targetTexture = ipdaTexture;

        }else if (!Init.IsRunInIpad && phoneTexture)
        {
            GetComponent<Camera>().targetTexture = phoneTexture;
        }
	}
}

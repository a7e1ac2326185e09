/*
 * Turns horizontal mouse movement into a rotation of this handle, clamped to ±45 degrees. It then
 * has ReviseTexture rotate its picture and scale it by a factor computed from the angle and the
 * picture's size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using LitJson;
using QuateDor.ZHouse.Unity;
using QuateDor.ZHouse.Data;

public class RowRotateCtrl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private float rotateAngle;
    private Transform texture;

    public Quaternion Getrotate()
    {
        return this.transform.rotation;
    }

    public float GetrotateAngle()
    {
        return rotateAngle;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        ReviseTexture.instance.IsOnDrag = true;
        // Adds the raw "Mouse X" axis value, so the rotation speed follows that axis rather than
        // the pointer's pixel delta.
        rotateAngle += Input.GetAxis("Mouse X");
        rotateAngle = rotateAngle >= 45 ? 45 : rotateAngle;
        rotateAngle = rotateAngle <= -45 ? -45 : rotateAngle;
        Quaternion tqur = Quaternion.Euler(0, 0, rotateAngle);
        this.transform.rotation = tqur;
        ReviseTexture.instance.SetImageSize(GetScale(rotateAngle));
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ReviseTexture.instance.IsOnDrag = false;
    }

    void Start()
    {
        // Found in Start and used only for its sizeDelta in GetScale.
        texture = transform.parent.parent.Find("Texture");
    }

    void Update()
    {
    }

    float GetScale(float ang0)
    {
        ang0 = Math.Abs(ang0);
        float a = texture.GetComponent<RectTransform>().sizeDelta.x / 2f;
        float c = texture.GetComponent<RectTransform>().sizeDelta.y / 2f;
        // PI/(180/ang0) is ang0 in radians. At 0 degrees the division gives infinity, so the angle
        // is 0, and x equals a while y equals c.
        float x = (float)(c * Math.Sin(Math.PI / (180 / ang0))) + (float)(a * Math.Cos(Math.PI / (180 / ang0)));
        float y = (float)(c * Math.Cos(Math.PI / (180 / ang0))) + (float)(a * Math.Sin(Math.PI / (180 / ang0)));
        // Divides by the longer half-side. Example: 200x100 gives a=100, c=50, so y/c. At 30
        // degrees, y=50*0.866+100*0.5=93.3, and the factor is 93.3/50≈1.87.
        return a < c ? x / a : y / c;
    }

}

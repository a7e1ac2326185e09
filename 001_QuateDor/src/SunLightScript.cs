/*
 * Turns the sun light from an hour value: Timeline is kept between 6 and 18, mapped to a pitch,
 * and turned by a heading taken from the house's compass rotation.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using UnityEngine.UI;

public class SunLightScript : MonoBehaviour
{
    public GameObject SunLight;


    public float SunDirection;
    public float NorthPoleOffset;
    float North;
    public float Timeline = 17f;
    public Slider timeSlider;
    Quaternion sunEuler;
    void Start()
    {
        SetSunDistance();
    }
    public void SetSunDistance()
    {
        SunDirection = -HouseHelper.House.RotationCompass - 90;
    }
    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 200, 200), SunDirection.ToString());
    }
    public void valueChange()
    {
        Timeline = timeSlider.value;
    }
    void Update()
    {
        // An hour below 6 becomes 18 and is drawn that way for one frame before the first check
        // wraps it to 6.
        if (Timeline >= 18)
        {
            Timeline = 6;
        }
        if (Timeline <6)
        {
            Timeline = 18;
        }
        // The pitch rises 15 degrees per hour from the horizon: 6 gives 0, 12 gives 90 and 17
        // gives 165.
        float num = Timeline * 360 / 24 - 90;
        sunEuler = Quaternion.Euler(new Vector3(0, SunDirection, NorthPoleOffset)) * Quaternion.Euler(num, 0, 0);
        if (SunLight != null)
        {           
            SunLight.transform.rotation = sunEuler;
        }
    }
}

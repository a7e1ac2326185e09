/*
 * Holds a shared compass rotation in which -1 marks it unset; rotationFlag reports whether any
 * other value is stored.
 */
using UnityEngine;

public class SunComData : MonoBehaviour
{
    public static float rotationCompass=-1f;//-1相当于没切换过，0-360切换过

    public static bool rotationFlag()
    {
        if (rotationCompass == -1f)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static void clearCompassFlag()
    {
        rotationCompass = -1f;
    }
}

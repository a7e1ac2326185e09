/*
 * Holds constant path strings for materials, prefabs, the point prefab, label icon and canvas, and
 * the line material. AREA_LIST picks the iPad-specific prefab path when Init.IsRunInIpad is set.
 */
using UnityEngine;

public class PathConfig
{
    public const string HOUSECOMPONENT_MAt_PATH = "Materials/";
    public const string HOUSECOMPONENT_PREFAB_PATH = "prefab/Com/";
    public const string POINT_PREFAB = "prefab/Com/Point";
    public const string LABEL_ICON = "Materials/LabelIcon";
    public const string LABEL_CANVAS = "prefab/UI/LabelCanvas";
    public const string LINE_MAT = "prefab/Com/Property";


    public static string AREA_LIST
    {
        // This is evaluated on each read, so it follows the current value of Init.IsRunInIpad.
        get
        {
            if (Init.IsRunInIpad)
                return "IpadPrefabs/prefab/UI/AreaList";
            else
                return "prefab/UI/AreaList";
        }
    }
    public PathConfig()
    {

    }
}

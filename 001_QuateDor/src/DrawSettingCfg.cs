/*
 * Stores the drawing settings in PlayerPrefs under the key "DrawSettingCfg". ToString and Load
 * both use reflection over the public instance fields, so every public int field is saved and
 * restored by name, and the const names are skipped. The stored text looks like
 * "ObliqueDraw,0|Orientation,1|...|". Save writes it and Load reads it back into this object.
 */
using QuateDor.ZHouse;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class DrawSettingCfg
{
    public const string OBLIQUE_DRAW = "ObliqueDraw";
    public const string ORIENTATION = "Orientation";
    public const string GRID = "Grid";
    public const string SIZE = "Size";
    public const string DRAG_END_TO_EDIT = "DragEndToEdit";
    public const string AUTO_CHECK = "AutoCheck";
    public const string ROUND = "Round";
    /// <summary>
    /// These initial values stay in place whenever Load finds no stored entry for a field.
    /// </summary>
    public int ObliqueDraw;
    public int Orientation = 1;
    public int Grid = 1;
    public int Size = 1;
    public int DragEndToEdit = 1;
    public int AutoCheck = 1;
    public int Round;


    const string CFG = "DrawSettingCfg";
    public void Save()
    {
        var cfg = ToString();
        PlayerPrefs.SetString(CFG, cfg);
    }

    public void Load()
    {
        var json = PlayerPrefs.GetString(CFG);
        if (!string.IsNullOrEmpty(json))
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The trailing '|' leaves an empty last entry. It splits into one part and is skipped
            // by the length-2 check.
            var cfgs = json.Split('|');
            if (cfgs != null && cfgs.Length > 0)
            {
                foreach (var cfg in cfgs)
                {
                    var strs = cfg.Split(',');
                    if (strs != null && strs.Length == 2)
                        dict.Add(strs[0], strs[1]);
                }
            }


            var type = typeof(DrawSettingCfg);
            var fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (var field in fields)
            {
                if (dict.ContainsKey(field.Name))
                {
                    // int.Parse throws if a stored value is not an integer. Names that don't match
                    // a field are ignored.
                    field.SetValue(this, int.Parse(dict[field.Name]));
                }
            }

        }
    }

    public override string ToString()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        var type = typeof(DrawSettingCfg);
        var fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

        foreach (var field in fields)
        {
            dict.Add(field.Name, field.GetValue(this).ToString());
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (var pair in dict)
        {
            sb.Append(pair.Key);
            sb.Append(',');
            sb.Append(pair.Value);
            sb.Append('|');
        }

        return sb.ToString();
    }
}

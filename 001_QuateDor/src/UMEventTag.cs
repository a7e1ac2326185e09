/*
 * Holds string constants used as analytics event tags. Each constant's value is identical to its
 * own name, so the text sent for an event is the same text that appears in code, and searching for
 * one finds the other.
 */
using UnityEngine;

public class UMEventTag
{

   
    public const string um_shouhui_unity = "um_shouhui_unity";
    public const string um_shouhui_index_unity = "um_shouhui_index_unity";
    public const string um_shouhui_indexExit_unity = "um_shouhui_indexExit_unity";
    public const string um_shouhui_toushi_unity = "um_shouhui_toushi_unity";
    public const string um_shouhui_toushiExit_unity = "um_shouhui_toushiExit_unity";
    public const string um_unlockRizhao_unity = "um_unlockRizhao_unity";
    public const string um_unlockShouhui_unity = "um_unlockShouhui_unity";
    public const string um_unlockTuoluoyi_unity = "um_unlockTuoluoyi_unity";
    public const string um_sunShine_unity = "um_sunShine_unity";
    public const string um_roam_unity = "um_roam_unity";
    public const string um_biasLine_unity = "um_biasLine_unity";
}

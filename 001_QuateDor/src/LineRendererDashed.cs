/*
 * Runs in edit mode as well as play mode. For a two-point LineRenderer it writes 1 divided by the
 * line's length into the material's "_Length" float, and only when the length has changed.
 */
using UnityEngine;
using QuateDor.ZHouse.Models;

[ExecuteInEditMode]
public class LineRendererDashed : MonoBehaviour
{
    public LineRenderer line;
    public Material lineMat;
    public float length;
    void Start()
    {
        line = GetComponent<LineRenderer>();
        lineMat = line.material;
        length = 0;
    }

    void Update()
    {
        if (line.positionCount == 2)
        {
            float dis = Vector3.Distance(line.GetPosition(0), line.GetPosition(1));
            // Skips the update when the length is unchanged within the epsilon test, and when it
            // is zero, which keeps 1/dis finite.
            if (!dis.EqualsWithEpsilonLower(length) && !dis.EqualsWithEpsilonLower(0))
            {
                lineMat.SetFloat("_Length", 1 / dis);
                length = dis;
            }
        }
    }
}

/*
 * A WallMarkView subclass whose only behaviour is to enable and build its icon at construction.
 */
using UnityEngine;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;

public class GasMeterView : WallMarkView
{
    public GasMeterView(QuateDor.ZHouse.Models.BoundComponent boundComponent)
        : base(boundComponent)
    {
        isShowIcon = true;
        if (isShowIcon)
        {
            InitImage();
        }
    }
}

/*
 * Keeps a suspended ceiling's 2D plan icon and 3D model in step with its bound. DrawIcon builds an
 * outer icon and an inner child icon with SVG graphics, then calls Draw2D. Draw2D sizes both icons
 * from the bound's Size and its four margins ChildSizeUP, ChildSizeDown, ChildSizeLeft and
 * ChildSizeRight, draws their outlines, and rescales the prefab's edge strips and corners.
 * Update3D creates and places the pooled prefab and sets its materials. The ceiling fields
 * remember the margins last applied to strip positions, because those moves are incremental.
 */
using UnityEngine;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Models;

/// <summary>
/// Every margin read casts boundComponent with as, so the bound must be a Furniture; any other type
/// gives null there and the member access throws.
/// </summary>
public class SuspendedCeilingView : BoundComponentView, IDrawIcon
{
    public GameObject SuspendedCeilingIcon;
    public GameObject SuspendedCeilingChildIcon;
    /// <summary>
    /// Subtracted from each margin to get its 3D strip thickness, and used as the smallest margin
    /// when shifting strips; the default margin 0.4 gives a strip 0.3 thick.
    /// </summary>
    private float child_difference = 0.1f;
    /// <summary>
    /// Margin given to all four sides by DrawIcon when ChildSizeUP is zero or below.
    /// </summary>
    private float initialvalue = 0.4f;
    /// <summary>
    /// These four fields hold the margins last used to shift the 3D strips in Draw3DChild, one per
    /// side. They start at 0.4, the same as initialvalue, so default margins cause no shift on the
    /// first draw.
    /// </summary>
    private float ceilingtop = 0.4f;
    private float ceilingdown = 0.4f;
    private float ceilingleft = 0.4f;
    private float ceilingright = 0.4f;
    public SuspendedCeilingView(Furniture Furniture) : base(Furniture)
    {
    }
    /// <summary>
    /// The prefab is deactivated before it goes back to the pool, and the reference is cleared so a
    /// later Update3D builds or fetches a new one. Both icons are destroyed only when the outer
    /// icon exists.
    /// </summary>
    public override void Release()
    {
        if (prefab != null)
        {
            prefab.SetActive(false);
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(prefab);
            prefab = null;
        }
        if (SuspendedCeilingIcon != null)
        {
            GameObject.Destroy(SuspendedCeilingIcon);
            GameObject.Destroy(SuspendedCeilingChildIcon);

        }
    }
    /// <summary>
    /// Does nothing before the prefab exists.
    /// </summary>
    public void ShowOutBox(bool active)
    {
        if (prefab == null)
            return;
        GameObject OutBox = prefab.transform.Find("CubeBound").gameObject;
        OutBox.SetActive(active);
    }
    public override void Draw2D()
    {
        // Empties lines[0] so it draws nothing for this component.
        lines[0].SetPositions(new Vector3[0]);
        if (SuspendedCeilingIcon != null)
        {
            SuspendedCeilingIcon.transform.position = new Vector3(boundComponent.Center.x, 0, boundComponent.Center.z);
            SuspendedCeilingIcon.transform.right = boundComponent.Axis;
            SuspendedCeilingIcon.transform.localScale = boundComponent.Size;
            // The outer icon's transform has to be set first, because Draw2DChild copies its
            // rotation and offsets from its position. The outlines are drawn after both icons are
            // sized.
            Draw2DChild();
            SelectShowBound(SuspendedCeilingIcon);
            SelectShowBound(SuspendedCeilingChildIcon);
        }
        if (prefab != null)
        {
            // Scale is set before Draw3DChild because the strip sizes are computed as fractions of
            // this scale.
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
            Draw3DChild();
        }
    }
    /// <summary>
    /// Prefab children are scaled in its local space, so every world length here is divided by the
    /// prefab's x (width) or z (depth) scale. A zero width or depth in Size makes these ratios
    /// infinite or NaN.
    /// </summary>
    private void Draw3DChild()
    {
        Transform top = prefab.transform.Find("SquareCeiling-top");
        Transform down = prefab.transform.Find("SquareCeiling-down");
        Transform left = prefab.transform.Find("SquareCeiling-left");
        Transform right = prefab.transform.Find("SquareCeiling-right");
        Transform corner1 = prefab.transform.Find("SquareCeiling-corner1");
        Transform corner2 = prefab.transform.Find("SquareCeiling-corner2");
        Transform corner3 = prefab.transform.Find("SquareCeiling-corner3");
        Transform corner4 = prefab.transform.Find("SquareCeiling-corner4");
        float topmove = 0.001f;
        float downmove = 0.001f;
        float leftmove = 0.001f;
        float rightmove = 0.001f;
        // Strip thickness is the margin minus child_difference, floored at 0.001 when that is not
        // positive. A margin of 0.4 gives 0.3, and a margin of 0.05 gives 0.001.
        if ((boundComponent as Furniture).ChildSizeUP - child_difference > 0)
            topmove = (boundComponent as Furniture).ChildSizeUP - child_difference;
        if ((boundComponent as Furniture).ChildSizeDown - child_difference > 0)
            downmove = (boundComponent as Furniture).ChildSizeDown - child_difference;
        if ((boundComponent as Furniture).ChildSizeLeft - child_difference > 0)
            leftmove = (boundComponent as Furniture).ChildSizeLeft - child_difference;
        if ((boundComponent as Furniture).ChildSizeRight - child_difference > 0)
            rightmove = (boundComponent as Furniture).ChildSizeRight - child_difference;

        // Fraction of depth (topowm) and width (leftowm) left between opposite strips. Example:
        // size 3 by 2 with all margins 0.4 gives moves of 0.3, topowm (2-0.6)/2 = 0.7 and leftowm
        // (3-0.6)/3 = 0.8.
        float topowm = (prefab.transform.localScale.z - topmove - downmove) / prefab.transform.localScale.z;
        float leftowm = (prefab.transform.localScale.x - leftmove - rightmove) / prefab.transform.localScale.x;
        // Top and bottom strips span the width fraction with thickness move/depth, e.g. 0.3/2 =
        // 0.15. Left and right strips span the depth fraction with thickness move/width, e.g.
        // 0.3/3 = 0.1.
        top.localScale = new Vector3(leftowm, topmove / prefab.transform.localScale.z, top.localScale.z);
        down.localScale = new Vector3(leftowm, downmove / prefab.transform.localScale.z, down.localScale.z);
        left.localScale = new Vector3(topowm, leftmove / prefab.transform.localScale.x, left.localScale.z);
        right.localScale = new Vector3(topowm, rightmove / prefab.transform.localScale.x, right.localScale.z);
        //左右竖着放 上下横着放

        corner1.localScale = new Vector3(top.localScale.y, left.localScale.y, corner1.localScale.z);
        // Each corner takes its two sizes from the thicknesses of the two strips that meet there:
        // corner1 from top and left, corner2 from right and top, corner3 from left and down,
        // corner4 from down and right.
        corner2.localScale = new Vector3(right.localScale.y, top.localScale.y, corner2.localScale.z);
        corner3.localScale = new Vector3(left.localScale.y, down.localScale.y, corner3.localScale.z);
        corner4.localScale = new Vector3(down.localScale.y, right.localScale.y, corner4.localScale.z);

        // An inner piece's y scale works out to margin / strip thickness, because the strip's own
        // scale cancels out. With margin 0.4 and thickness 0.3 that is about 1.33 times its strip,
        // which reaches the full margin.
        top.Find("SquareCeiling-top1").localScale = new Vector3(top.Find("SquareCeiling-top1").localScale.x,
            (boundComponent as Furniture).ChildSizeUP / prefab.transform.localScale.z / top.localScale.y, top.Find("SquareCeiling-top1").localScale.z);
        down.Find("SquareCeiling-down1").localScale = new Vector3(down.Find("SquareCeiling-down1").localScale.x,
            (boundComponent as Furniture).ChildSizeDown / prefab.transform.localScale.z / down.localScale.y, down.Find("SquareCeiling-down1").localScale.z);
        left.Find("SquareCeiling-left1").localScale = new Vector3(left.Find("SquareCeiling-left1").localScale.x,
            (boundComponent as Furniture).ChildSizeLeft / prefab.transform.localScale.x / left.localScale.y, left.Find("SquareCeiling-left1").localScale.z);
        right.Find("SquareCeiling-right1").localScale = new Vector3(right.Find("SquareCeiling-right1").localScale.x,
            (boundComponent as Furniture).ChildSizeRight / prefab.transform.localScale.x / right.localScale.y, right.Find("SquareCeiling-right1").localScale.z);
        // Moves are incremental. When the top margin differs from ceilingtop, the left and right
        // strips shift along their own x by half the change, in opposite directions, and
        // ceilingtop records the new value. Example: ceilingtop 0.4 and ChildSizeUP 0.6 shift left
        // by -0.1 and right by +0.1. A margin held below 0.1 counts as 0.1, so it re-enters this
        // branch on each draw but shifts by zero.
        if (ceilingtop != (boundComponent as Furniture).ChildSizeUP)
        {
            float temptop = (boundComponent as Furniture).ChildSizeUP;
            if ((boundComponent as Furniture).ChildSizeUP < child_difference)
                temptop = child_difference;
            left.position = left.rotation * new Vector3((ceilingtop - temptop) / 2, 0, 0) + left.position;
            right.position = right.rotation * new Vector3((temptop - ceilingtop) / 2, 0, 0) + right.position;
            if ((boundComponent as Furniture).ChildSizeUP < child_difference)
                ceilingtop = child_difference;
            else
                ceilingtop = (boundComponent as Furniture).ChildSizeUP;
        }

        // The bottom margin shifts the same two strips with the signs reversed, so equal changes
        // to top and bottom cancel and the strips stay centered.
        if (ceilingdown != (boundComponent as Furniture).ChildSizeDown)
        {
            float tempdown = (boundComponent as Furniture).ChildSizeDown;
            if ((boundComponent as Furniture).ChildSizeDown < child_difference)
                tempdown = child_difference;
            left.position = left.rotation * new Vector3((tempdown - ceilingdown) / 2, 0, 0) + left.position;
            right.position = right.rotation * new Vector3((ceilingdown - tempdown) / 2, 0, 0) + right.position;
            if ((boundComponent as Furniture).ChildSizeDown < child_difference)
                ceilingdown = child_difference;
            else
                ceilingdown = (boundComponent as Furniture).ChildSizeDown;
        }

        // Left and right margins shift the top and bottom strips in the same way, and equal
        // changes on both sides cancel.
        if (ceilingleft != (boundComponent as Furniture).ChildSizeLeft)
        {
            float templeft = (boundComponent as Furniture).ChildSizeLeft;
            if ((boundComponent as Furniture).ChildSizeLeft < child_difference)
                templeft = child_difference;
            down.position = down.rotation * new Vector3((ceilingleft - templeft) / 2, 0, 0) + down.position;
            top.position = top.rotation * new Vector3((templeft - ceilingleft) / 2, 0, 0) + top.position;
            if ((boundComponent as Furniture).ChildSizeLeft < child_difference)
                ceilingleft = child_difference;
            else
                ceilingleft = (boundComponent as Furniture).ChildSizeLeft;
        }
        if (ceilingright != (boundComponent as Furniture).ChildSizeRight)
        {
            float tempright = (boundComponent as Furniture).ChildSizeRight;
            if ((boundComponent as Furniture).ChildSizeRight < child_difference)
                tempright = child_difference;
            down.position = down.rotation * new Vector3((tempright - ceilingright) / 2, 0, 0) + down.position;
            top.position = top.rotation * new Vector3((ceilingright - tempright) / 2, 0, 0) + top.position;
            if ((boundComponent as Furniture).ChildSizeRight < child_difference)
                ceilingright = child_difference;
            else
                ceilingright = (boundComponent as Furniture).ChildSizeRight;
        }
    }
    /// <summary>
    /// Sizes the inner icon to the bound minus the margins and offsets it from the outer icon's
    /// center. Example: size 3 by 2 with margins left 0.4, right 0.6, up 0.4 and down 0.4 gives a
    /// scale of 2.0 by 1.2, an x offset of (0.4-0.6)/2 = -0.1 and a z offset of 0.
    /// </summary>
    private void Draw2DChild()
    {
        float _z = boundComponent.Size.z - (boundComponent as Furniture).ChildSizeUP;
        float _3largez = _z - (boundComponent as Furniture).ChildSizeDown;

        float _x = boundComponent.Size.x - (boundComponent as Furniture).ChildSizeRight;
        float _3largex = _x - (boundComponent as Furniture).ChildSizeLeft;
        SuspendedCeilingChildIcon.transform.rotation = SuspendedCeilingIcon.transform.rotation;
        // The offset is (left-right)/2 in x and (down-up)/2 in z, turned by the outer icon's
        // rotation. The y value 0.1 lifts the inner icon above the outer one.
        Vector3 _3largepos = SuspendedCeilingChildIcon.transform.rotation * new Vector3((boundComponent as Furniture).ChildSizeLeft - ((boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight) / 2, 0.1f, ((boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown) / 2 - (boundComponent as Furniture).ChildSizeUP)
            + SuspendedCeilingIcon.transform.position;
        SuspendedCeilingChildIcon.transform.localPosition = _3largepos;
        SuspendedCeilingChildIcon.transform.localScale = new Vector3(_3largex, SuspendedCeilingChildIcon.transform.localScale.y, _3largez);
    }

    /// <summary>
    /// Recursively gives child meshes the material for the current mode: Suspended3DHandPaintedMat
    /// in hand-painted mode, Deepwall in any other mode. The object passed in is not changed
    /// itself. The walk only descends into children that have a MeshRenderer, so a child without
    /// one, and everything below it, keeps its material.
    /// </summary>
    void LoopObj(GameObject obj)
    {
        if (obj.transform.childCount > 0)
        {
            //子物体数量大于0
            foreach (Transform child in obj.transform)
            {
                if (child.GetComponent<MeshRenderer>())
                {
                    if (Global3D.mode == ViewMode.HandpaintedMode)
                    {
                        Debug.Log(Singleton<ResourcesHelper>.Instance.Suspended3DHandPaintedMat());
                        child.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.Suspended3DHandPaintedMat();
                        LoopObj(child.gameObject);
                    }
                    else
                    {
                        child.GetComponent<MeshRenderer>().material = Singleton<ResourcesHelper>.Instance.Deepwall();
                        LoopObj(child.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the prefab lazily. CenterOffset is called before Center is read for placement. When
    /// enter2DMode is Draw, the model is hidden whatever active says.
    /// </summary>
    public override void Update3D(bool active)
    {
        if (boundComponent == null)
            return;
        if (!prefab)
            Create3D();
        boundComponent.CenterOffset();

        prefab.transform.position = boundComponent.Center;
        prefab.transform.right = boundComponent.Axis;
        prefab.transform.localScale = boundComponent.Size;
        // Materials are reapplied on every call, so a change of view mode shows on the next
        // update.
        LoopObj(prefab);
        if (Global3D.enter2DMode == ViewMode.Draw)
            prefab.SetActive(false);
        else
            prefab.SetActive(active);
    }


    /// <summary>
    /// Creates a fresh pair of icons on each call, seeds default margins and attaches the SVG
    /// graphics. It ends with Draw2D, which recomputes both icons from the current bound and
    /// margins.
    /// </summary>
    public void DrawIcon()
    {
        SuspendedCeilingIcon = Singleton<ResourcesHelper>.Instance.CreateFurnitureIcon();
        SuspendedCeilingChildIcon = Singleton<ResourcesHelper>.Instance.CreateFurnitureIcon();
        // The outer icon first takes oldSize and sits at height 0; Draw2D later resizes it to
        // Size.
        SuspendedCeilingIcon.transform.localScale = boundComponent.oldSize;
        SuspendedCeilingIcon.transform.position = new Vector3(SuspendedCeilingIcon.transform.position.x, 0, SuspendedCeilingIcon.transform.position.z);
        // Only ChildSizeUP is tested: when it is zero or below, all four margins become 0.4.
        if ((boundComponent as Furniture).ChildSizeUP <= 0)
        {
            (boundComponent as Furniture).ChildSizeUP = initialvalue;
            (boundComponent as Furniture).ChildSizeDown = initialvalue;
            (boundComponent as Furniture).ChildSizeLeft = initialvalue;
            (boundComponent as Furniture).ChildSizeRight = initialvalue;
        }
        // This first inner size assumes every margin is 0.4; for example, an oldSize of 3 by 2
        // gives 2.2 by 1.2.
        float _z = boundComponent.oldSize.z - initialvalue;
        float _3largez = _z - initialvalue;

        float _x = boundComponent.oldSize.x - initialvalue;
        float _3largex = _x - initialvalue;
        Vector3 _3largepos = SuspendedCeilingChildIcon.transform.localRotation * new Vector3(((boundComponent as Furniture).ChildSizeLeft + (boundComponent as Furniture).ChildSizeRight) / 2 - (boundComponent as Furniture).ChildSizeLeft, 0.1f,
            ((boundComponent as Furniture).ChildSizeUP + (boundComponent as Furniture).ChildSizeDown) / 2 - (boundComponent as Furniture).ChildSizeUP)
            + SuspendedCeilingIcon.transform.position;
        SuspendedCeilingChildIcon.transform.localPosition = _3largepos;
        SuspendedCeilingChildIcon.transform.localScale = new Vector3(_3largex, SuspendedCeilingChildIcon.transform.localScale.y, _3largez);
        Transform SVG = SuspendedCeilingIcon.transform.Find("SVG");
        Transform SVGinner = SuspendedCeilingIcon.transform.Find("SVG-inner");
        // The inner graphic is reused when it is found under the outer icon and created otherwise.
        // Either way it gets the type's inner SVG, lies flat, and is attached under the child icon
        // at its origin.
        if (SVGinner == null)
        {
            SVGinner = new GameObject("SVG-inner").transform;
        }
        GameObject SVGinnerobj = SVGinner.gameObject;
        SVGinnerobj.layer = LayerMask.NameToLayer("2D");
        if (SVGinnerobj.GetComponent<SVGImporter.SVGRenderer>())
        {
            SVGinnerobj.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVGInner(boundComponent.Type);
        }
        else
        {
            SVGinnerobj.AddComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVGInner(boundComponent.Type);
        }
        SVGinnerobj.transform.localScale = Vector3.one;
        // A 90 degree x rotation lays the SVG in the x/z plane that the icons use.
        SVGinnerobj.transform.eulerAngles = new Vector3(90, 0, 0);
        SVGinnerobj.transform.parent = SuspendedCeilingChildIcon.transform;
        SVGinnerobj.transform.localPosition = Vector3.zero;
        if (SVG == null)
        {
            GameObject SVGobj = new GameObject("SVG");
            SVGobj.layer = LayerMask.NameToLayer("2D");
            SVGobj.AddComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(boundComponent.Type);
            SVGobj.transform.localScale = Vector3.one;
            SVGobj.transform.eulerAngles = new Vector3(90, 0, 0);
            SVGobj.transform.parent = SuspendedCeilingIcon.transform;
            SVGobj.transform.localPosition = Vector3.zero;
        }
        else
        {
            GameObject SVGobj = SVG.gameObject;
            SVGobj.layer = LayerMask.NameToLayer("2D");
            SVGobj.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(boundComponent.Type);
            // Detaching first makes an existing graphic match a newly built one. Scale and
            // rotation are set in world terms, and assigning parent keeps them, so the graphic
            // attaches at unit world scale.
            SVGobj.transform.parent = null;
            SVGobj.transform.localScale = Vector3.one;
            SVGobj.transform.eulerAngles = new Vector3(90, 0, 0);
            SVGobj.transform.parent = SuspendedCeilingIcon.transform;
            SVGobj.transform.localPosition = Vector3.zero;
        }
        Draw2D();
    }
    /// <summary>
    /// Draws a white outline of obj: the corners are plus or minus half its localScale in x and z,
    /// rotated and moved by its transform. The LineRenderer and its material are added only once
    /// and are reused after that.
    /// </summary>
    public void SelectShowBound(GameObject obj)
    {
        if (!obj.GetComponent<LineRenderer>())
        {
            obj.AddComponent<LineRenderer>().enabled = true;
            obj.GetComponent<LineRenderer>().material = new Material(Shader.Find("Standard"));
            obj.GetComponent<LineRenderer>().material.color = new Color(1, 1, 1);
        }
        LineRenderer _line = obj.GetComponent<LineRenderer>();
        _line.positionCount = 8;
        _line.widthMultiplier = 0.02f;
        Vector3 point0 = obj.transform.rotation * new Vector3(obj.transform.localScale.x / -2, 0, obj.transform.localScale.z / 2)
            + obj.transform.position;
        Vector3 point1 = obj.transform.rotation * new Vector3(obj.transform.localScale.x / 2, 0, obj.transform.localScale.z / 2)
            + obj.transform.position;
        Vector3 point2 = obj.transform.rotation * new Vector3(obj.transform.localScale.x / -2, 0, obj.transform.localScale.z / -2)
            + obj.transform.position;
        Vector3 point3 = obj.transform.rotation * new Vector3(obj.transform.localScale.x / 2, 0, obj.transform.localScale.z / -2)
            + obj.transform.position;

        // The eight positions form four pairs, 0-1, 1-3, 3-2 and 2-0, one pair per edge of the
        // rectangle.
        _line.SetPosition(0, point0);
        _line.SetPosition(1, point1);
        _line.SetPosition(2, point1);
        _line.SetPosition(3, point3);
        _line.SetPosition(4, point3);
        _line.SetPosition(5, point2);
        _line.SetPosition(6, point2);
        _line.SetPosition(7, point0);
    }
    /// <summary>
    /// In Draw mode lines[0] is emptied first; then both icons are shown or hidden together.
    /// </summary>
    public void ShowIcon(bool isShow)
    {
        if (Global3D.mode == ViewMode.Draw)
        {
            lines[0].SetPositions(new Vector3[0]);
        }
        SuspendedCeilingIcon.SetActive(isShow);
        SuspendedCeilingChildIcon.SetActive(isShow);
    }
}

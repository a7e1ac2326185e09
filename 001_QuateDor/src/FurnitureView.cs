/*
 * Shows furniture as a pooled 3D prefab and an SVG plan icon. DrawIcon builds the icon and then
 * calls Draw2D. Draw2D and Update3D copy the component's center, axis and size onto whichever
 * objects exist, and Update3D creates the prefab lazily when it is missing. Release hands the
 * prefab back to the pool and destroys the icon.
 */
using DG.Tweening;
using UnityEngine;
using QuateDor.ZHouse.Models;

public class FurnitureView : BoundComponentView, QuateDor.ZHouse.IDrawIcon
{

    public GameObject furnitureIcon;

    public FurnitureView(QuateDor.ZHouse.Models.Furniture Furniture)
        : base(Furniture)
    {
    }

    /// <summary>
    /// prefab is deactivated before going back to the pool and is then nulled, so a later Update3D
    /// creates a new one.
    /// </summary>
    public override void Release()
    {
        if (prefab != null)
        {
            prefab.SetActive(false);
            Singleton<ResourcesHelper>.Instance.ReturnObjectToPool(prefab);
            prefab = null;
        }
        if (furnitureIcon != null)
        {
            GameObject.Destroy(furnitureIcon);
        }
    }

    /// <summary>
    /// 是否显示框框30 
    /// </summary>
    public void ShowOutBox(bool active)
    {
        if (prefab == null)
        {
            return;
        }
        // The prefab must have a direct child named "CubeBound". Transform.Find returns null
        // otherwise, and the .gameObject access would then throw.
        var goTemp = prefab.transform.Find("CubeBound").gameObject;
        goTemp.SetActive(active);
    }


    public override void Draw2D()
    {
        lines[0].SetPositions(new Vector3[0]);
        if (furnitureIcon != null)
        {
            // Unlike the other component views, the furniture icon uses the full 3D center rather
            // than a flattened one.
            furnitureIcon.transform.position = boundComponent.Center;
            furnitureIcon.transform.right = boundComponent.Axis;
            furnitureIcon.transform.localScale = boundComponent.Size;
        }


        if (prefab != null)
        {
            prefab.transform.localScale = boundComponent.Size;
            prefab.transform.position = boundComponent.Center;
            prefab.transform.right = boundComponent.Axis;
        }
    }

    public override void Update3D(bool active)
    {
        if (boundComponent == null)
            return;
        if (!prefab)
            Create3D();
        // CenterOffset runs before Center is read, so the prefab gets the adjusted center.
        boundComponent.CenterOffset();
        prefab.transform.position = boundComponent.Center;
        prefab.transform.right = boundComponent.Axis;
        prefab.transform.localScale = boundComponent.Size;


        //家具的显示和隐藏
        if (Global3D.enter2DMode == ViewMode.Draw || Global3D.enter2DMode == ViewMode.SuspendedCeiling)
        {
            prefab.SetActive(false);
        }
        else
        {
            prefab.SetActive(active);
        }
    }


    public void DrawIcon()
    {
        // The icon starts at oldSize scale. Draw2D at the end then rescales it to Size.
        furnitureIcon = Singleton<ResourcesHelper>.Instance.CreateFurnitureIcon();
        furnitureIcon.transform.localScale = boundComponent.oldSize;

        var imgChild = furnitureIcon.transform.Find("SVG");
        if (imgChild == null)
        {
            var temp = new GameObject("SVG");
            temp.layer = LayerMask.NameToLayer("2D");
            temp.AddComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(this.boundComponent.Type);
            temp.transform.localScale = Vector3.one;
            temp.transform.eulerAngles = new Vector3(90, 0, 0);
            // Assigning transform.parent keeps the child's world scale and rotation. The SVG
            // therefore sits at unit world scale against the oldSize-scaled icon and later
            // stretches with Size relative to oldSize.
            temp.transform.parent = furnitureIcon.transform;
            temp.transform.localPosition = Vector3.zero;
        }
        else
        {
            var temp = imgChild.gameObject;
            temp.layer = LayerMask.NameToLayer("2D");
            temp.GetComponent<SVGImporter.SVGRenderer>().vectorGraphics = Singleton<ResourcesHelper>.Instance.GetFunctionSVG(this.boundComponent.Type);
            // An existing SVG child is detached first so that its scale and rotation are reset in
            // world space, then reattached the same way as a new child.
            temp.transform.parent = null;
            temp.transform.localScale = Vector3.one;
            temp.transform.eulerAngles = new Vector3(90, 0, 0);
            temp.transform.parent = furnitureIcon.transform;
            temp.transform.localPosition = Vector3.zero;
        }

        Draw2D();
    }

    public virtual void ShowIcon(bool isShow)
    {
        // In Draw mode an empty array is also passed to lines[0].
        if (Global3D.mode == ViewMode.Draw)
        {
            lines[0].SetPositions(new Vector3[0]);
        }

        if (furnitureIcon != null)
        {
            furnitureIcon.SetActive(isShow);
        }
    }
}

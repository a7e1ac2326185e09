/*
 * Shows a wall furniture piece as a separately created 2D icon with an SVG child plus a pooled 3D
 * prefab. DrawIcon has to run before ShowIcon, which uses furnitureIcon without a null check.
 * DrawIcon builds or reuses the SVG child and then calls Draw2D to place the icon and the prefab.
 * Update3D creates the prefab on demand and recentres the component. It hides the prefab while the
 * 2D mode entered is Draw or SuspendedCeiling.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using QuateDor.ZHouse.Core;
using QuateDor.ZHouse.Data;
using QuateDor.ZHouse.Helper;
using QuateDor.ZHouse.Models;
using QuateDor.ZHouse.Utils;

public class TheWallFurnitureView:BoundComponentView,IDrawIcon
{
    /// <summary>
    /// Created by DrawIcon and destroyed by Release.
    /// </summary>
    public GameObject furnitureIcon;
    public TheWallFurnitureView (BoundComponent boundComponent):base(boundComponent)
    {}
    public override void Release()
    {
        // The prefab is deactivated before going back to the pool and the field is cleared, so the
        // next Update3D creates a new one.
        if (prefab != null)
        {
            prefab.SetActive(false);
            ResourcesHelper.Instance.ReturnObjectToPool(prefab);
            prefab = null;
        }
        if (furnitureIcon != null)
        {
            GameObject.Destroy(furnitureIcon);
        }
    }
    public void ShowOutBox(bool active)
    {
        // Switches the prefab's CubeBound child on or off; does nothing while no prefab exists.
        if (prefab == null)
        {
            return;
        }
        GameObject outBox = prefab.transform.Find("CubeBound").gameObject;
        outBox.SetActive(active);
    }
    public override void Draw2D()
    {
        // lines must already hold at least one LineRenderer; the first one is given an empty
        // position array before the icon and prefab are placed.
        lines[0].SetPositions(new Vector3[0]);
        if (furnitureIcon != null)
        {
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
        {
            Create3D();
        }
        // CenterOffset runs before the transform copy, so the prefab uses the adjusted centre.
        boundComponent.CenterOffset();
        prefab.transform.position = boundComponent.Center;
        prefab.transform.right = boundComponent.Axis;
        prefab.transform.localScale = boundComponent.Size;

        if (Global3D.enter2DMode == ViewMode.Draw ||
            Global3D.enter2DMode == ViewMode.SuspendedCeiling)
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
        furnitureIcon = ResourcesHelper.Instance.CreateFurnitureIcon();
        // The icon starts at oldSize; the Draw2D call at the end rescales it to the current Size.
        furnitureIcon.transform.localScale = boundComponent.oldSize;
        Transform svgTrans = furnitureIcon.transform.Find("SVG");
        // The new icon may already contain an SVG child or not. Both paths leave the child on the
        // 2D layer, showing the SVG for the component type, at unit scale, rotated 90 degrees
        // about x and at the icon's origin.
        if (svgTrans == null)
        {
            GameObject svgGo = new GameObject("SVG");
            svgGo.layer = LayerMask.NameToLayer("2D");
            svgGo.AddComponent<SVGRenderer>().vectorGraphics = ResourcesHelper.Instance.GetFunctionSVG(boundComponent.Type);
            svgGo.transform.localScale = Vector3.one;
            svgGo.transform.eulerAngles = new Vector3(90, 0, 0);
            svgGo.transform.parent = furnitureIcon.transform;
            svgGo.transform.localPosition = Vector3.zero;
        }
        else
        {
            GameObject svgGo = svgTrans.gameObject;
            svgGo.layer = LayerMask.NameToLayer("2D");
            svgGo.GetComponent<SVGRenderer>().vectorGraphics = ResourcesHelper.Instance.GetFunctionSVG(boundComponent.Type);
            // With no parent, scale and rotation are set in world space; assigning the parent
            // afterwards keeps them, and only the local position is then zeroed.
            svgGo.transform.parent = null;
            svgGo.transform.localScale = Vector3.one;
            svgGo.transform.eulerAngles = new Vector3(90, 0, 0);
            svgGo.transform.parent = furnitureIcon.transform;
            svgGo.transform.localPosition = Vector3.zero;
        }
        Draw2D();
    }
    public void ShowIcon(bool isShow)
    {
        // In Draw mode the first outline line is emptied as well.
        if (Global3D.mode == ViewMode.Draw)
        {
            lines[0].SetPositions(new Vector3[0]);
        }
        furnitureIcon.SetActive(isShow);
    }
}

/*
 * Hands out shared materials and reusable scene objects. Mat keeps one Material per name, either
 * copied from a Resources asset or built on the Standard shader, and tints it only when it is
 * first made. Take pops a parked object from the stack for its key, or builds one with the given
 * factory, then activates it and marks it as in use. ReturnObjectToPool parks only objects that
 * Take built and that are still in use. The free, owned and inUse collections together decide what
 * happens to an object on return, and parked objects sit under the Root transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Models;

/// <summary>
/// The editor's shared materials (one per name, from Resources/Materials or made with the
/// colour of Config3D) and its pooled scene objects. Pooled objects live under the
/// "EasyObjectPool" object; objects that other pools handed out go back to EasyObjectPool.
/// </summary>
public class ResourcesHelper : Singleton<ResourcesHelper>
{
    /// <summary>
    /// Cache of one Material per name. The colour passed to Mat is applied only when the entry is
    /// created, so a later change to a Config3D colour does not reach a material that already
    /// exists.
    /// </summary>
    private readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
    /// <summary>
    /// Parked, inactive objects for each pool key, ready for Take to reuse.
    /// </summary>
    private readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
    /// <summary>
    /// Pool key of every object that Take built. An object missing from this map counts as foreign
    /// in ReturnObjectToPool.
    /// </summary>
    private readonly Dictionary<GameObject, string> owned = new Dictionary<GameObject, string>();
    /// <summary>
    /// Objects handed out and not yet returned. Removing an object from this set is what makes a
    /// second return of the same object do nothing.
    /// </summary>
    private readonly HashSet<GameObject> inUse = new HashSet<GameObject>();
    /// <summary>
    /// Cached transform of the "EasyObjectPool" object, resolved lazily by Root.
    /// </summary>
    private Transform root;

    public Material OutWall3DMat() { return Mat("OutWall3DMat"); }
    public Material InWall3DMat() { return Mat("InWall3DMat"); }
    public Material OutWall3DHandPaintedMat() { return Mat("OutWall3DHandPaintedMat"); }
    public Material OutWall2DMat() { return Mat("OutWall2DMat", Config3D.DrawDoneWallColor); }
    public Material OutWallMeshMat() { return Mat("OutWallMeshMat", Config3D.DrawDoneWallColor); }
    public Material WallMashOnCopymode() { return Mat("WallMashOnCopymode"); }
    public Material WallBaseBear3DMat() { return Mat("WallBaseBear3DMat", Config3D.WallBearingColor); }
    public Material WallLineMat() { return Mat("WallLineMat"); }
    public Material Deepwall() { return Mat("Deepwall"); }
    public Material DrawingWallMat() { return Mat("DrawingWallMat", Config3D.DrawingColor); }
    public Material DrawDoneWallMat() { return Mat("DrawDoneWallMat", Config3D.DrawDoneWallColor); }
    public Material DrawingFrameMat() { return Mat("DrawingFrameMat"); }
    public Material DrawRoomMat() { return Mat("DrawRoomMat", Config3D.RoomColor); }
    public Material RoomSelectMat() { return Mat("RoomSelectMat", Config3D.SelectRoomColor); }
    public Material RoomMashOnCopyMode() { return Mat("RoomMashOnCopyMode"); }
    public Material Room3DMat() { return Mat("Room3DMat"); }
    public Material Ceil3DMat() { return Mat("Ceil3DMat"); }
    public Material RoomTopWall3DMat() { return Mat("RoomTopWall3DMat"); }
    public Material RoomTopWall3DHandPaintedMat() { return Mat("RoomTopWall3DHandPaintedMat"); }
    public Material RoomGroundMat() { return Mat("RoomGroundMat"); }
    public Material RoomGroundHandPaintedMat() { return Mat("RoomGroundHandPaintedMat"); }
    public Material RoomGroundUnmarkMat() { return Mat("RoomGroundUnmarkMat"); }
    public Material RoomGroundUnmarkHandPaintedMat() { return Mat("RoomGroundUnmarkHandPaintedMat"); }
    public Material Suspended3DHandPaintedMat() { return Mat("Suspended3DHandPaintedMat"); }
    public Material SelectMat() { return Mat("SelectMat", Config3D.SelectColor); }
    public Material ComponentMat() { return Mat("ComponentMat", Config3D.ComponentColor); }
    public Material CompoentSizeMat() { return Mat("CompoentSizeMat", Config3D.SizeColor); }
    public Material HouseSizeMat() { return Mat("HouseSizeMat", Config3D.HouseColor); }
    public Material AlignMat() { return Mat("AlignMat"); }
    public Material AngleMat() { return Mat("AngleMat"); }
    public Material PeakLineMat() { return Mat("PeakLineMat"); }
    public Material PeakAlignLine() { return Mat("PeakAlignLine"); }
    public Material LittleMapForIpadMat() { return Mat("LittleMapForIpadMat"); }
    public Material LittleMapForPhoneMat() { return Mat("LittleMapForPhoneMat"); }

    /// <summary>
    /// The paving material named by the template's Component_Obj_Name.
    /// </summary>
    public Material GetPavingMat(string name) { return Mat(name); }

    /// <summary>
    /// Example: the first Mat("SelectMat", SelectColor) loads the asset, copies it, names the copy
    /// "SelectMat", tints it and caches it. Every later call with that name returns the same
    /// instance, whatever colour is passed.
    /// </summary>
    private Material Mat(string name, Color? color = null)
    {
        if (!materials.TryGetValue(name, out var mat))
        {
            var asset = Resources.Load<Material>(PathConfig.HOUSECOMPONENT_MAt_PATH + name);
            // The asset is copied so that renaming or tinting the result leaves the loaded asset
            // unchanged. When no asset exists under that name, a plain Standard-shader material is
            // built instead.
            mat = asset != null ? new Material(asset) : new Material(Shader.Find("Standard"));
            mat.name = name;
            if (color.HasValue)
            {
                mat.color = color.Value;
            }
            materials[name] = mat;
        }
        return mat;
    }

    public LineRenderer GetLineRenderer()
    {
        // Take does not reset a reused renderer, so a line from this pool keeps the positions,
        // width and material that its last user set.
        return Take("Line", () => new GameObject().AddComponent<LineRenderer>().gameObject).GetComponent<LineRenderer>();
    }

    /// <summary>
    /// A closed outline in Config3D.CloseLineColor.
    /// </summary>
    public LineRenderer GetCloseLineRenderer()
    {
        // Closed lines have their own "CloseLine" pool. Loop and material are set again on every
        // call, whether the object is new or reused.
        var line = Take("CloseLine", () => new GameObject().AddComponent<LineRenderer>().gameObject).GetComponent<LineRenderer>();
        line.loop = true;
        line.material = Mat("CloseLineMat", Config3D.CloseLineColor);
        return line;
    }

    /// <summary>
    /// Door/window backgrounds and single-wall backgrounds use separate pools but the same factory,
    /// and each new object gets its own empty Mesh.
    /// </summary>
    public GameObject GetDoorAndWindowBg() { return Take("DoorAndWindowBg", MeshObject); }

    public GameObject GetSingleWallBg() { return Take("SingleWallBg", MeshObject); }

    /// <summary>
    /// The 3D object of a component, from prefab/Com/ and the template's Component_Obj_Name
    /// (else the enum name); null when there is no such prefab.
    /// </summary>
    public GameObject CreateObj(ComponentEnum type)
    {
        // The prefab is loaded on every call, even when a parked object will be reused. The pool
        // key is built from the enum name, so a new object is named after the enum value rather
        // than the template name.
        var prefab = Resources.Load<GameObject>(PathConfig.HOUSECOMPONENT_PREFAB_PATH + ObjName(type));
        return prefab == null ? null : Take("Com/" + type, () => UnityEngine.Object.Instantiate(prefab));
    }

    public GameObject CreateFurnitureIcon()
    {
        // Not pooled: the icon is made new each time and is not in owned, so returning it sends it
        // to EasyObjectPool or just deactivates it.
        var icon = new GameObject("FurnitureIcon");
        icon.layer = LayerMask.NameToLayer("2D");
        icon.transform.SetParent(Root, false);
        return icon;
    }

    public GameObject CreateObjSizeTip()
    {
        // Pooled under "ObjSizeTip"; the prefab is loaded and copied only when no parked tip is
        // left.
        return Take("ObjSizeTip", () => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(PathConfig.HOUSECOMPONENT_PREFAB_PATH + "ObjSizeTip")));
    }

    /// <summary>
    /// The label that follows a dragged label: a new copy of the label canvas prefab.
    /// </summary>
    public GameObject DragingLabel()
    {
        // Not pooled and not parented; every call makes a new copy.
        return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(PathConfig.LABEL_CANVAS));
    }

    /// <summary>
    /// The entrance logo prefab itself; callers make their copies.
    /// </summary>
    public GameObject GetEnterDoorLogo()
    {
        return Resources.Load<GameObject>(PathConfig.HOUSECOMPONENT_PREFAB_PATH + "EnterDoorLogo");
    }

    public SVGImporter.SVGAsset GetFunctionSVG(ComponentEnum type)
    {
        // The asset name comes from ObjName, so a template's Component_Obj_Name takes priority
        // over the enum name.
        return Resources.Load<SVGImporter.SVGAsset>("SVG/" + ObjName(type));
    }

    public SVGImporter.SVGAsset GetFunctionSVGInner(ComponentEnum type)
    {
        // Same lookup as GetFunctionSVG, with "_inner" added to the name.
        return Resources.Load<SVGImporter.SVGAsset>("SVG/" + ObjName(type) + "_inner");
    }

    public void ReturnComponentObject(GameObject go)
    {
        ReturnObjectToPool(go);
    }

    /// <summary>
    /// Hides the object and keeps it for reuse; one from another pool goes back to EasyObjectPool.
    /// </summary>
    public void ReturnObjectToPool(GameObject go)
    {
        // A destroyed object also compares equal to null here and is ignored.
        if (go == null)
        {
            return;
        }
        if (!owned.TryGetValue(go, out var key))
        {
            if (MarchingBytes.EasyObjectPool.instance != null)
            {
                MarchingBytes.EasyObjectPool.instance.ReturnObjectToPool(go);
            }
            else
            {
                go.SetActive(false);
            }
            return;
        }
        // The object is parked only if it was still in use. A second return, or the return of an
        // object that is already parked, changes nothing.
        if (inUse.Remove(go))
        {
            go.SetActive(false);
            // Moving the object under Root takes it out of the caller's hierarchy. Passing false
            // keeps its local position, rotation and scale.
            go.transform.SetParent(Root, false);
            free[key].Push(go);
        }
    }

    /// <summary>
    /// Takes back every pooled object still handed out.
    /// </summary>
    public void ForceReturnAllObject()
    {
        // The loop runs over a copy because ReturnObjectToPool removes entries from inUse.
        foreach (var go in new List<GameObject>(inUse))
        {
            ReturnObjectToPool(go);
        }
        // Destroyed objects compare equal to null, so ReturnObjectToPool skips them and they would
        // stay in inUse; this line drops them.
        inUse.RemoveWhere(go => go == null);
    }

    private Transform Root
    {
        get
        {
            if (root == null)
            {
                // The root is looked up again whenever the cached transform has been destroyed. An
                // existing object with that name is reused; otherwise a new one is made.
                var go = GameObject.Find("EasyObjectPool");
                root = (go != null ? go : new GameObject("EasyObjectPool")).transform;
            }
            return root;
        }
    }

    private GameObject Take(string key, Func<GameObject> make)
    {
        if (!free.TryGetValue(key, out var stack))
        {
            // A stack is created for a key the first time that key is used.
            free[key] = stack = new Stack<GameObject>();
        }
        GameObject go = null;
        // Parked entries that were destroyed while waiting come out as null and are skipped, until
        // a live one is found or the stack is empty.
        while (go == null && stack.Count > 0)
        {
            go = stack.Pop();
        }
        if (go == null)
        {
            go = make();
            // The name is the part of the key after its last '/'. "Com/X" gives "X", and "Line"
            // gives "Line", because LastIndexOf returns -1 and the substring starts at 0.
            go.name = key.Substring(key.LastIndexOf('/') + 1);
            go.transform.SetParent(Root, false);
            // Only newly built objects are registered here, so each object keeps the key it was
            // first made under.
            owned[go] = key;
        }
        // Activating and marking in use happen on every hand-out, whether the object is reused or
        // new.
        go.SetActive(true);
        inUse.Add(go);
        return go;
    }

    private static GameObject MeshObject()
    {
        var go = new GameObject();
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>();
        return go;
    }

    private static string ObjName(ComponentEnum type)
    {
        // The template row is found by the enum's numeric value as a string, for example "5" for
        // value 5. The code falls back to the enum name when there is no row or its
        // Component_Obj_Name is empty.
        var row = global::Init.TemplateConfig.GetSampleByComponent_ID(((int)type).ToString(), null);
        return row != null && !string.IsNullOrEmpty(row.Component_Obj_Name) ? row.Component_Obj_Name : type.ToString();
    }
}

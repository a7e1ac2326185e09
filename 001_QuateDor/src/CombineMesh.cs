/*
 * Merges the meshes of every MeshFilter under this object, including one on this object itself,
 * into a single mesh on this object. Each child's geometry is carried into this object's local
 * space. The child renderers are hidden, and the children can optionally be destroyed. The merged
 * mesh gets a renderer with one material and is also handed to any MeshCollider already on this
 * object.
 */
using UnityEngine;

public class CombineMesh : MonoBehaviour
{
	[ContextMenu("Execute")]
	public void ExecuteCombine()
	{
		Combine(visible: true);
	}

	public void Combine(bool visible = true, bool _destroy = false)
	{
		MeshFilter[] componentsInChildren = GetComponentsInChildren<MeshFilter>(includeInactive: true);
		if (componentsInChildren.Length == 0)
		{
			return;
		}
		CombineInstance[] array = new CombineInstance[componentsInChildren.Length];
		Material[] array2 = new Material[componentsInChildren.Length];
		// Taken once before the loop so that every child is mapped into the same local frame.
		Matrix4x4 worldToLocalMatrix = base.transform.worldToLocalMatrix;
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			MeshFilter meshFilter = componentsInChildren[i];
			if (meshFilter == null)
			{
				continue;
			}
			array[i].mesh = meshFilter.sharedMesh;
			// Maps child-local points to world space and then into this object's local space, so
			// the merged mesh lines up with the children it replaces.
			array[i].transform = worldToLocalMatrix * meshFilter.transform.localToWorldMatrix;
			MeshRenderer component = componentsInChildren[i].GetComponent<MeshRenderer>();
			if ((bool)component)
			{
				component.enabled = false;
				array2[i] = component.sharedMaterial;
			}
			// Destroy is deferred until the end of the frame, so the sharedMesh captured above is
			// still available to CombineMeshes below.
			if ((bool)meshFilter && _destroy)
			{
				UnityEngine.Object.Destroy(meshFilter.transform.gameObject);
				meshFilter = null;
			}
		}
		MeshFilter meshFilter2 = base.gameObject.GetComponent<MeshFilter>();
		if (!meshFilter2)
		{
			meshFilter2 = base.gameObject.AddComponent<MeshFilter>();
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined";
		meshFilter2.mesh = mesh;
		// With mergeSubMeshes true, the result has a single submesh, so the one-material array set
		// below covers all of it.
		mesh.CombineMeshes(array, mergeSubMeshes: true);
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		if (visible)
		{
			MeshRenderer meshRenderer = base.gameObject.GetComponent<MeshRenderer>();
			if (!meshRenderer)
			{
				meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
			}
			// Only the first filter's material is used. It is null when that filter had no
			// MeshRenderer, and the wall material from ResourcesHelper is used instead.
			if (array2[0] != null)
			{
				meshRenderer.sharedMaterials = new Material[1]
				{
					array2[0]
				};
			}
			else
			{
				meshRenderer.sharedMaterials = new Material[1]
				{
					Singleton<ResourcesHelper>.Instance.InWall3DMat()
				};
			}
			meshRenderer.enabled = true;
		}
		MeshCollider component2 = GetComponent<MeshCollider>();
		if (component2 != null)
		{
			component2.sharedMesh = mesh;
		}
	}
}

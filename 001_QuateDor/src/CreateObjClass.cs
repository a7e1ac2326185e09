/*
 * Exports every MeshFilter under a target as one Wavefront OBJ text. For each mesh, vertex lines
 * go into one builder and face lines, grouped by the filter's name, into another. The two builders
 * are joined with all vertices first, written to Application.dataPath/_Tests, and passed to the
 * callback. Clear resets the builders and VertexOffset at the start of each export. This lets
 * faces from later meshes point past the vertices of earlier ones using OBJ's 1-based global
 * indices.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class CreateObjClass : Singleton<CreateObjClass>
{
	/// <summary>
	/// Serves both as the directory created relative to the working directory and as the base name
	/// of the .obj file written under Application.dataPath/_Tests.
	/// </summary>
	private string filenameAndPath = "ExportedObj";

	private StringBuilder _sbForV = new StringBuilder();

	private StringBuilder _sbForT = new StringBuilder();

	/// <summary>
	/// Running total of vertices already written. It is added to each face index so that mesh N's
	/// faces refer to its own vertices in the combined list.
	/// </summary>
	protected int VertexOffset;

	protected int NormalOffset;

	protected int UvOffset;

	private bool CreateTargetFolder()
	{
		try
		{
			Directory.CreateDirectory(filenameAndPath);
		}
		catch
		{
			return false;
		}
		return true;
	}

	public void CreateObj(GameObject target, Action<string> callback)
	{
		if (!CreateTargetFolder())
		{
			return;
		}
		Component[] componentsInChildren = target.transform.GetComponentsInChildren(typeof(MeshFilter));
		if (componentsInChildren.Length == 0)
		{
			return;
		}
		Clear();
		int num = 0;
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			num++;
			MeshToFile((MeshFilter)componentsInChildren[i], filenameAndPath, componentsInChildren[i].transform.name + "_" + i);
		}
		// Appends the face text onto the vertex builder itself, so _sbForV holds the whole file
		// after this line.
		string content = _sbForV.Append(_sbForT.ToString()).ToString();
		using (StreamWriter streamWriter = new StreamWriter(Application.dataPath + "/_Tests/" + filenameAndPath + ".obj"))
		{
			streamWriter.Write(content);
			streamWriter.Close();
		}
		callback?.Invoke(content);
		if (num > 0)
		{
			Debug.Log("生成结束");
		}
		else
		{
			Debug.Log("生成失败");
		}
	}

	private void MeshToFile(MeshFilter mf, string folder, string filename)
	{
		GetMeshVString(mf);
		GetMeshTString(mf);
	}

	private void Clear()
	{
		_sbForV = new StringBuilder();
		_sbForT = new StringBuilder();
		VertexOffset = 0;
		NormalOffset = 0;
		UvOffset = 0;
	}

	private void GetMeshVString(MeshFilter mf)
	{
		Mesh sharedMesh = mf.sharedMesh;
		// A scale matrix that negates z. Mirroring flips handedness, and the face writers below
		// reorder indices to match.
		Matrix4x4 identity = Matrix4x4.identity;
		identity.m00 = 1f;
		identity.m11 = 1f;
		identity.m22 = -1f;
		identity.m33 = 1f;
		Vector3[] vertices = sharedMesh.vertices;
		foreach (Vector3 point in vertices)
		{
			// Vertices are written in world space and multiplied by 1000. For example, a world
			// point (1.5, 0, 2) is written as "v 1500 0 -2000" after the z flip.
			Vector3 vector = mf.transform.TransformPoint(point) * 1000f;
			vector = identity.MultiplyPoint(vector);
			// InvariantCulture keeps '.' as the decimal separator whatever the system locale is.
			_sbForV.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}\n", vector.x, vector.y, vector.z));
		}
	}

	private void GetMeshTString(MeshFilter mf)
	{
		_sbForT.Append("g ").Append(mf.name).Append("\n");
		Mesh sharedMesh = mf.sharedMesh;
		for (int i = 0; i < sharedMesh.subMeshCount; i++)
		{
			int[] triangles = sharedMesh.GetTriangles(i);
			// For these names, each triangle is written as its own face with its first two indices
			// swapped. With triangle (0,1,2) and VertexOffset 10, the line is "f 12 11 13".
			if (mf.name.Contains("walltop") || mf.name.Contains("roomtop") || mf.name.Contains("roomground"))
			{
				for (int j = 0; j < triangles.Length; j += 3)
				{
					_sbForT.Append(string.Format("f {1} {0} {2}\n", triangles[j] + 1 + VertexOffset, triangles[j + 1] + 1 + VertexOffset, triangles[j + 2] + 1 + VertexOffset));
				}
				continue;
			}
			// For other meshes, each run of six indices is treated as two triangles forming one
			// quad and written as a four-index face from indices k+2, k+4, k+1 and k. For the run
			// 0,1,2,2,3,0 with offset 0, the line is "f 3 4 2 1". This needs the index count to be
			// a multiple of six.
			for (int k = 0; k < triangles.Length; k += 6)
			{
				_sbForT.Append(string.Format("f {1} {0} {2} {3}\n", triangles[k + 4] + 1 + VertexOffset, triangles[k + 2] + 1 + VertexOffset, triangles[k + 1] + 1 + VertexOffset, triangles[k] + 1 + VertexOffset));
			}
		}
		// Advanced only after this mesh's faces are written, so they use the offset of the meshes
		// before it.
		VertexOffset += sharedMesh.vertices.Length;
	}
}

/*
 * Moves rim geometry in and out of a combined wheels mesh whose vertices up to a given count
 * belong to the wheels, with the rims after them in the last submesh. ExtractStockRimsData copies
 * that tail and the last submesh's triangles into a standalone mesh. ApplyRimsData writes a rim
 * mesh back into the tail, scales it per wheel and rebuilds the submeshes. CleanUp destroys the
 * mesh and, for non-stock rims in play mode, unloads the material asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarRimsData
{
	public Mesh mesh;
	public MaterialSetuperAsset materialSettingsAsset;

	bool isStock;

	public static CarRimsData ExtractStockRimsData(GameObject wheelsGameObject, int wheelsVertexCount)
	{
		Mesh wheelsFullMesh = wheelsGameObject.GetComponent<MeshFilter>().sharedMesh;

		Mesh extractedRims = new Mesh();
		extractedRims.name = "StockRims";
		
		// vertices
		int wheelCount = wheelsFullMesh.vertexCount - wheelsVertexCount;
		Vector3[] extractedRimsVertices = new Vector3[wheelCount];
		Vector3[] wheelsFulMeshVertices = wheelsFullMesh.vertices;
		for (int i = 0; i < wheelCount; ++i)
		{
			extractedRimsVertices[i] = wheelsFulMeshVertices[i + wheelsVertexCount];
		}
		extractedRims.vertices = extractedRimsVertices;
		
		// normals
		Vector3[] extractedRimsNormals = new Vector3[wheelCount];
		Vector3[] wheelsFulMeshNormals = wheelsFullMesh.normals;
		for (int i = 0; i < wheelCount; ++i)
		{
			extractedRimsNormals[i] = wheelsFulMeshNormals[i + wheelsVertexCount];
		}
		extractedRims.normals = extractedRimsNormals;
		
		// uv
		Vector2[] extractedRimsUv = new Vector2[wheelCount];
		Vector2[] wheelsFulMeshUv = wheelsFullMesh.uv;
		for (int i = 0; i < wheelCount; ++i)
		{
			extractedRimsUv[i] = wheelsFulMeshUv[i + wheelsVertexCount];
		}
		extractedRims.uv = extractedRimsUv;
		
		
		// colors
		Color32[] extractedRimsColors = new Color32[wheelCount];
		Color32[] wheelsFulMeshColors = wheelsFullMesh.colors32;		
		// Colors are copied only when the source mesh has them; otherwise the rim mesh gets none.
		if (wheelsFulMeshColors.Length > 0)
		{
			for (int i = 0; i < wheelCount; ++i)
			{
				extractedRimsColors[i] = wheelsFulMeshColors[i + wheelsVertexCount];
			}
			extractedRims.colors32 = extractedRimsColors;
		}
		
		
		// tris		
		int[] wheelsFulMeshTris = wheelsFullMesh.GetTriangles(wheelsFullMesh.subMeshCount - 1);		
		int[] extractedRimsTris = new int[wheelsFulMeshTris.Length];
		for (int i = 0; i < extractedRimsTris.Length; ++i)
		{
			extractedRimsTris[i] = wheelsFulMeshTris[i] - wheelsVertexCount;
		}
		extractedRims.triangles = extractedRimsTris;

		CarRimsData result = new CarRimsData();
    	result.mesh = extractedRims;
		result.isStock = true;
		return result;
	}
	
	public void ApplyRimsData(GameObject wheelsGameObject, int wheelsVertexCount, Vector3[] wheelScales)
	{
		Mesh loadedRims = this.mesh;
		Mesh wheels = wheelsGameObject.GetComponent<MeshFilter>().sharedMesh;
		
		int newCount = wheelsVertexCount + loadedRims.vertexCount;
		
		Vector3[] v_verts =  wheels.vertices;
		Vector3[] v_norms = wheels.normals; 
		Vector2[] v_uv = wheels.uv; 
		Color32[] v_col = wheels.colors32; 
		
		if (wheelScales == null)
		{
			wheelScales = new[] {Vector3.one, Vector3.one, Vector3.one, Vector3.one};
		}
		
		Vector2[] w_uv = loadedRims.uv;
		Vector3[] w_verts = loadedRims.vertices;
		v_verts = v_verts.Resize(newCount);
		for (int i = 0; i < w_verts.Length; i++)
		{
			// The integer part of each rim vertex's v coordinate picks one of the four wheel
			// scales, so it has to be 0 to 3.
			int scaleId = (int)w_uv[i].y;
			v_verts[i + wheelsVertexCount].x = w_verts[i].x * wheelScales[scaleId].x;
			v_verts[i + wheelsVertexCount].y = w_verts[i].y * wheelScales[scaleId].y;
			v_verts[i + wheelsVertexCount].z = w_verts[i].z * wheelScales[scaleId].z;
		}
		
		//normals
		Vector3[] invScales = new[] {new Vector3(1.0f / wheelScales[0].x, 1.0f / wheelScales[0].y, 1.0f / wheelScales[0].z) 
			, new Vector3(1.0f / wheelScales[1].x, 1.0f / wheelScales[1].y, 1.0f / wheelScales[1].z)
				, new Vector3(1.0f / wheelScales[2].x, 1.0f / wheelScales[2].y, 1.0f / wheelScales[2].z)
					, new Vector3(1.0f / wheelScales[3].x, 1.0f / wheelScales[3].y, 1.0f / wheelScales[3].z)};
		
		Vector3[] w_norms = loadedRims.normals;						
		v_norms = v_norms.Resize(newCount);
		for (int i = 0; i < w_norms.Length; i++)
		{
			int scaleId = (int)w_uv[i].y;
			float vx = w_norms[i].x * invScales[scaleId].x;
			float vy = w_norms[i].y * invScales[scaleId].y;
			float vz = w_norms[i].z * invScales[scaleId].z;
			float invLen = 1.0f / Mathf.Sqrt(vx*vx + vy*vy + vz*vz);
			
			v_norms[i + wheelsVertexCount].x = vx * invLen;
			v_norms[i + wheelsVertexCount].y = vy * invLen;
			v_norms[i + wheelsVertexCount].z = vz * invLen;
		}
			
		// uv		
		v_uv = v_uv.Resize(newCount);
		// Rim data is written from wheelsVertexCount onward, replacing whatever the wheels mesh
		// held past that index.
		w_uv.CopyTo(v_uv, wheelsVertexCount);
		
		////colors	
		if (v_col.Length > 0)
		{
			v_col = v_col.Resize(newCount);
			loadedRims.colors32.CopyTo(v_col, wheelsVertexCount);
		}
		
		////////////////
		List<int[]> tris = new List<int[]>();
		// Every submesh but the last is kept; the last is rebuilt from the rim triangles.
		for(int i = 0; i < wheels.subMeshCount-1; ++i)
		{
			tris.Add(wheels.GetTriangles(i));
		}				
		
		// SetTriangles recomputes bounds, so the original bounds are saved before Clear and
		// restored at the end.
		Bounds bounds = wheels.bounds;
		
		wheels.Clear(true);
		wheels.subMeshCount = tris.Count + 1;
		
		wheels.vertices = v_verts;
		wheels.normals = v_norms;
		wheels.uv = v_uv;	
		if (v_col.Length > 0)
		{
			wheels.colors32 = v_col;
		}
		
		for (int i = 0; i < tris.Count; ++i)
		{
			wheels.SetTriangles(tris[i], i);
		}
		int[] add_tris = loadedRims.triangles;
		for (int i = 0; i < add_tris.Length; ++i)
		{
			// Example: rim index 5 with wheelsVertexCount 1000 becomes 1005 in the combined mesh.
			add_tris[i] += wheelsVertexCount;
		}
		wheels.SetTriangles(add_tris, wheels.subMeshCount-1);
		
		// false keeps the mesh readable, so a later ApplyRimsData can read it again.
		wheels.UploadMeshData(false);
		wheels.bounds = bounds;
	}

	public void CleanUp()
	{
		// ExtractStockRimsData never sets a material asset, so only loaded rims unload one, and
		// only in play mode.
		if (!isStock && Application.isPlaying)
		{
			Resources.UnloadAsset(materialSettingsAsset);
		}
		Object.DestroyImmediate(mesh);
	}
}

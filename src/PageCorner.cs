/*
 * Builds a small square mesh centred on the object's origin, with sides 5% of the book bounds'
 * width, and assigns it to the MeshFilter.
 */
using UnityEngine;

public class PageCorner : MonoBehaviour
{
	public void InitPageCorner(Bounds inBookBounds)
	{
		// A book 2 units wide gives a quad 0.1 across with corners at ±0.05.
		float cSize = inBookBounds.size.x * 0.05f;
		float cHalfSize = cSize * 0.5f;
		Vector3[] cornerVertices = new Vector3[4];
		cornerVertices[0] = new Vector3(-cHalfSize, -cHalfSize);
		cornerVertices[1] = new Vector3(cHalfSize, -cHalfSize);
		cornerVertices[2] = new Vector3(cHalfSize, cHalfSize);
		cornerVertices[3] = new Vector3(-cHalfSize, cHalfSize);
		
		// Two triangles share the diagonal from 1 to 3 and pass through BookHelper.RevertTriangles
		// like the page mesh's indices.
		int[] indices = { 0, 3, 1, 1, 3, 2 };
		BookHelper.RevertTriangles(indices);
		
		Vector3[] normales = new Vector3[cornerVertices.Length];
		for (int i = 0, cnt = normales.Length; i < cnt; i++)
		{
			normales[i] = new Vector3(0.0f, 0.0f, -1.0f);
		}
			
		Vector4[] tangents = new Vector4[cornerVertices.Length];
		for (int i = 0, cnt = tangents.Length; i < cnt; i++)
		{
			tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		}
		
		// Maps the quad onto the full texture, bottom-left to (0,0) and top-right to (1,1).
		Vector2[] uvs = new Vector2[cornerVertices.Length];
		for (int i = 0, cnt = uvs.Length; i < cnt; i++)
		{
			Vector3 v = cornerVertices[i];
			Vector2 uv = uvs[i];
			uv.x = (v.x + cHalfSize) / cSize;
			uv.y = (v.y + cHalfSize) / cSize;
			uvs[i] = uv;
		}

		Mesh mesh = new Mesh();
		mesh.vertices = cornerVertices;
		mesh.triangles = indices;
		mesh.tangents = tangents;
		mesh.normals = normales;
		mesh.uv = uvs;
		mesh.name = "ResizeHelper";
		
		mesh.RecalculateBounds();
		
		MeshFilter f = GetComponent<MeshFilter>();
		f.mesh = mesh;
	}
}

/*
 * Builds a square quad centred on the origin, with a side of 8% of the book width, normals facing
 * -Z and UVs spanning 0..1. It assigns the quad to this object's MeshFilter, which must exist.
 */
using UnityEngine;

public class CloseBook : MonoBehaviour
{
	public void
	InitCloseBook(Bounds inBookBounds)
	{
		// A book 2 units wide gives a side of 0.16, so the corners sit at ±0.08.
		float width = inBookBounds.size.x * 0.08f;
		float widthHalf = width * 0.5f;
		
		
		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(-widthHalf, -widthHalf);
		vertices[1] = new Vector3(widthHalf, -widthHalf);
		vertices[2] = new Vector3(widthHalf, widthHalf);
		vertices[3] = new Vector3(-widthHalf, widthHalf);
		
		// The two triangles share the diagonal from vertex 1 to vertex 3.
		int[] triangles = new int[] {
			0, 3, 1,
			1, 3, 2
		};
		BookHelper.RevertTriangles(triangles);
		
		Vector3[] normals = new Vector3[vertices.Length];
		for (int i = 0, l = normals.Length; i < l; i++)
		{
			normals[i] = new Vector3(0.0f, 0.0f, -1.0f);
		}
		
		Vector4[] tangents = new Vector4[vertices.Length];
		for (int i = 0, l = tangents.Length; i < l; i++)
		{
			tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		}
			
		Vector2[] uvs = new Vector2[vertices.Length];
		for (int i = 0, l = uvs.Length; i < l; i++)
		{
			Vector3 pw = vertices[i];
			Vector2 puv = uvs[i];
			puv.x = ( pw.x + widthHalf ) / width;
			puv.y = ( pw.y + widthHalf ) / width;
			uvs[i] = puv;
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.tangents = tangents;
		mesh.normals = normals;
		mesh.uv = uvs;
		mesh.name = "CloseBook";
		mesh.RecalculateBounds();
		
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh = mesh;
	}
}

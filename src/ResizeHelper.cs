/*
 * Builds a square quad mesh, centered on the origin and facing -Z, whose side is 9% of the given
 * bounds' width, and assigns it to this object's MeshFilter.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeHelper : MonoBehaviour {

	// Use this for initialization
	public void InitResizeHelper (Bounds inBookBounds) {
		// For bounds 10 wide, the side is 0.9 and the half-side is 0.45.
		float hlSize = inBookBounds.size.x * .09f;
		float hHlSize = hlSize * .5f;

		Vector3[] vertices = new Vector3[4] {
			new Vector3(-hHlSize, -hHlSize),
			new Vector3(hHlSize, -hHlSize),
			new Vector3(hHlSize, hHlSize),
			new Vector3(-hHlSize, hHlSize)
		};
		int[] triangles = new int[6] { 0, 3, 1, 1, 3, 2 };
		BookHelper.RevertTriangles(triangles);
		Vector3[] normals = new Vector3[vertices.Length];
		for (int i=0; i<normals.Length; ++i) 
			normals[i] = new Vector3(0, 0, -1);
		Vector4[] tangents = new Vector4[vertices.Length];
		for (int i=0; i<tangents.Length; ++i)
			tangents[i] = new Vector4(1, 0, 0, -1);
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i=0; i<uv.Length; ++i) {
			Vector3 p = vertices[i];

			Vector2 newUV = uv[i];
			// Maps the range -hHlSize to hHlSize onto 0 to 1, so x = -0.45 gives 0 and x = 0.45
			// gives 1.
			newUV.x = (p.x + hHlSize) / hlSize;
			newUV.y = (p.y + hHlSize) / hlSize;
			uv[i] = newUV;
		}
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.tangents = tangents;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.name = "ResizeHelper";
		mesh.RecalculateBounds();
		
		// Needs a MeshFilter on the same GameObject, or the next line throws.
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh = mesh;
	}
}

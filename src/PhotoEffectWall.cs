/*
 * Draws materials into render textures through a quad that fills an orthographic effect camera's
 * view. Initialize must be called first: it stores the camera, sets its aspect and builds the quad
 * one unit in front of it. Render then assigns a material and source image and renders the camera
 * into the target.
 */
using UnityEngine;

public class PhotoEffectWall : MonoBehaviour
{
	Camera photoEffectCamera ;

	//-----------------------------------
	public void Initialize(Camera effectCamera)
	{
		this.photoEffectCamera = effectCamera;

		// Screen aspect
		photoEffectCamera.aspect = ItemPhoto.screenAspectRatio;

		// Position
		float distance= 1.0f;
		// The quad is placed along world +Z and unrotated, so it faces a camera looking along +Z.
		transform.localPosition = photoEffectCamera.transform.position + Vector3.forward * distance; 
		transform.localEulerAngles = Vector3.zero;

		// Half-extents come from orthographic size and aspect: size 5 and aspect 1.5 give maxX 7.5
		// and maxY 5, a 15 by 10 quad.
		Vector3 screen = ScreenToPlane2D(new Vector2(1.0f, 1.0f), distance);
		float maxX = screen.x;
		float maxY = screen.y;
		float resolutionX = maxX * 2.0f;
		float resolutionY = maxY * 2.0f;

		// Vertices
		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(-maxX, -maxY);
		vertices[1] = new Vector3(maxX, -maxY);
		vertices[2] = new Vector3(maxX, maxY);
		vertices[3] = new Vector3(-maxX, maxY);

		// Triangles
		int[] triangles = new int[] { 0, 3, 1, 1, 3, 2 } ;
		BookHelper.RevertTriangles(triangles);

		// Normals
		Vector3[] normals= new Vector3[vertices.Length];
		for (int i=0, l=normals.Length; i<l; i++) normals[i] = new Vector3(0.0f, 0.0f, -1.0f);

		// Tangents
		Vector4[] tangents = new Vector4[vertices.Length];
		for (int i=0, l=tangents.Length; i<l; i++) tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);

		// Uvs
		Vector2[] uv = new Vector2[vertices.Length];
		for (int i=0, l=uv.Length; i<l; i++) 
		{
			Vector3 v = vertices[i];
			Vector2 t = uv[i];
			// UVs run from 0 at -max to 1 at +max, so the source image covers the whole quad.
			t.x = (v.x + maxX) / resolutionX;
			t.y = (v.y + maxY) / resolutionY;
			uv[i] = t;
		}


		// Mesh
		Mesh mesh = new Mesh();
		mesh.vertices= vertices;
		mesh.triangles= triangles;
		mesh.tangents = tangents;
		mesh.normals = normals;		
		mesh.uv = uv;
		mesh.name = "PhotoEffectWall";
		mesh.RecalculateBounds();

		MeshFilter meshfilter = GetComponent<MeshFilter>();
		meshfilter.mesh = mesh;
	}
	
	//-----------------------------------
	public void Render(Material material, Texture sourceTexture, RenderTexture targetTexture, float explicitAspectRatio=-1.0f)
	{
		// The material itself is assigned, not copied, so _MainTex is set on the caller's
		// material.
		GetComponent<Renderer>().sharedMaterial = material;
		if (null != sourceTexture) GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", sourceTexture);

		photoEffectCamera.targetTexture = targetTexture;
		// targetTexture must not be null, since its size sets the pixel rectangle.
		photoEffectCamera.pixelRect = new Rect(0, 0, targetTexture.width, targetTexture.height);
		// A negative explicitAspectRatio, as with the default -1, falls back to the screen aspect
		// ratio.
		photoEffectCamera.aspect = (0 > explicitAspectRatio) ? ItemPhoto.screenAspectRatio : explicitAspectRatio;
		photoEffectCamera.Render();
	}

	//-----------------------------------
	Vector3 ScreenToPlane2D(Vector2 inPointOnScreen, float distanceFromCamera)
	{		
		Vector3 result = new Vector3(photoEffectCamera.orthographicSize, photoEffectCamera.orthographicSize);
		result.x *= photoEffectCamera.aspect;
		return result;
	}
}

/*
 * Applies a user-editable three-row filter. Each row vector and a strength are written to a
 * private copy of the custom filter material, which ProcessEffect then queues with the photo
 * render manager.
 */
using UnityEngine;

public class PhotoEffectProcedureCustomFilter : PhotoEffectProcedureBase
{
	/// <summary>
	/// Each line holds one row of three weights; the defaults are -1 around a centre of 5.
	/// </summary>
	public Vector3 m_Line0 = new Vector3(-1, -1, -1);	
	public Vector3 m_Line1 = new Vector3(-1, 5, -1);	
	public Vector3 m_Line2 = new Vector3(-1, -1, -1);
	
	[Range(0, 100)]
	public float m_Intensity = 100;
	
	Material m_Material;
	static string materialResourcePath
	{
		get	{ return "Materials/PhotoEditor/PhotoEffects/"; }
	}

	//-----------------------------------
	// PhotoEffectProcedureBase;
	//-----------------------------------	
	public override void ProcessEffect()
	{
		PreparePXShader();
		PhotoEditor.Instance.photoRenderManager.AddRenderCommand(m_Material);
	}

	//-----------------------------------
	void Start()
	{
		if (null == m_Material)
		{
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectCustomFilter", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{	
		// Every row gets w = 1 when widened to a Vector4.
		m_Material.SetVector("_Vector0", new Vector4(m_Line0.x, m_Line0.y, m_Line0.z, 1.0f));
		m_Material.SetVector("_Vector1", new Vector4(m_Line1.x, m_Line1.y, m_Line1.z, 1.0f));
		m_Material.SetVector("_Vector2", new Vector4(m_Line2.x, m_Line2.y, m_Line2.z, 1.0f));
			
		// Intensity 0–100 is scaled to 0–1, so the default 100 gives full strength.
		m_Material.SetFloat("_Intensity", m_Intensity * 0.01f);
	}
}

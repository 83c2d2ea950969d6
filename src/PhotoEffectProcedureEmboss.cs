/*
 * Produces an emboss effect whose pixel shift along X and Y is passed to a private copy of the
 * emboss material before ProcessEffect queues it for rendering.
 */
using UnityEngine;

public class PhotoEffectProcedureEmboss  : PhotoEffectProcedureBase
{
	[Range(1, 10)]
	public int m_EmbossShiftX = 1;	
	
	[Range(1, 10)]
	public int m_EmbossShiftY = 1;	
	
	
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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectEmboss", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{
		// Integer shifts, limited to 1–10 in the inspector, are converted to floats and packed
		// into the x and y of _EmbossShift; z and w stay zero.
		float shiftx = m_EmbossShiftX; 
		float shifty = m_EmbossShiftY; 
		m_Material.SetVector("_EmbossShift", new Vector4(shiftx, shifty, 0.0f, 0.0f));
	}
}

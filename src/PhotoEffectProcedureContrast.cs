/*
 * Adjusts contrast by turning a -100 to 100 intensity into the _Contrast factor of a private
 * material copy, which ProcessEffect queues for rendering once Start has created it.
 */
using UnityEngine;

public class PhotoEffectProcedureContrast : PhotoEffectProcedureBase
{
	[Range(-100.0f, 100.0f)]
	public float  m_ContrastIntensity = 0;
	
	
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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectContrast", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	
	//-----------------------------------
	// func
	//-----------------------------------	
	void PreparePXShader()
	{
		// Maps intensity to a multiplier: -100 gives 0, 0 gives 1 (no change) and 100 gives 2.
		m_Material.SetFloat("_Contrast", (100.0f + m_ContrastIntensity)/100.0f );
	}
}

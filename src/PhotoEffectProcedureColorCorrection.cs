/*
 * Shifts the red, green and blue channels by per-channel integer offsets, sent as the
 * _ColorCorrection vector on a private copy of the color correction material that ProcessEffect
 * queues for rendering.
 */
using UnityEngine;

public class PhotoEffectProcedureColorCorrection : PhotoEffectProcedureBase
{
	[Range(-256.0f, 256.0f)]
	public int m_ColorCorrectionR_Offset = 0;
	
	[Range(-256.0f, 256.0f)]
	public int m_ColorCorrectionG_Offset = 0;
	
	[Range(-256.0f, 256.0f)]
	public int m_ColorCorrectionB_Offset = 0;
	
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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectColorCorrection", typeof(Material)) as Material;
			// The copy lets SetVector change this component's material without altering the loaded
			// asset, which is then unloaded.
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
		
	//-----------------------------------
	// func
	//-----------------------------------	
	void PreparePXShader()
	{
		// Offsets are in 0–255 units, so 51 becomes 0.2 and -255 becomes -1.
		m_Material.SetVector("_ColorCorrection", new Vector4((float)m_ColorCorrectionR_Offset/255.0f, (float)m_ColorCorrectionG_Offset/255.0f, (float)m_ColorCorrectionB_Offset/255.0f, 0.0f));
	}
}

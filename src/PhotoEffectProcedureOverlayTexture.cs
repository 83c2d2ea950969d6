/*
 * Blends an assigned texture over the image: the texture and a strength are set on a private copy
 * of the overlay material before ProcessEffect queues it for rendering.
 */
using UnityEngine;

public class PhotoEffectProcedureOverlayTexture  : PhotoEffectProcedureBase
{
	public Texture2D m_OverlayTexture;

	[Range(0, 100)]
	public float m_OverlayIntensity = 0;
	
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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectOverlayTexture", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{
		// The texture is re-read on every call, so a newly assigned m_OverlayTexture is used at
		// the next ProcessEffect.
		m_Material.SetTexture("_OverlayTex", m_OverlayTexture);
		// Intensity 0–100 becomes 0–1; the default 0 gives 0.
		m_Material.SetFloat("_OverlayIntensity", m_OverlayIntensity * 0.01f);
	}
}

/*
 * Inverts the image colours. The effect has no parameters, so ProcessEffect only queues a private
 * copy of the negative material with the photo render manager.
 */
using UnityEngine;

public class PhotoEffectProcedureNegative : PhotoEffectProcedureBase
{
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
			// Start must run before ProcessEffect, since the material is only created here; the
			// copy keeps the loaded asset unchanged.
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectNegative", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{
	}
}

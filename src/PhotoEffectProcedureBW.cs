/*
 * Converts the image to black and white. Three per-channel weights are kept summing to one by
 * Update and packed into the _Ratios vector of a private copy of the BW material. ProcessEffect
 * then queues that material with the photo render manager, so Start must have created it first.
 */
using UnityEngine;
using System;

public class PhotoEffectProcedureBW : PhotoEffectProcedureBase
{
	[Range(0.0f, 1.0f)]
	public float m_WeightR = 0.333333f;

	[Range(0.0f, 1.0f)]
	public float m_WeightG = 0.333333f;

	[Range(0.0f, 1.0f)]
	public float m_WeightB = 0.333333f;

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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectBW", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	//-----------------------------------
	void Update()
	{
		float total = m_WeightR + m_WeightG + m_WeightB;
		// A zero or negative sum would divide by zero, so the weights are left unchanged;
		// otherwise 0.5, 0.5, 0.5 becomes a third each.
		if (total <= 0.0f) return;
		m_WeightR /= total;
		m_WeightG /= total;
		m_WeightB /= total;
	}
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{
		m_Material.SetVector("_Ratios", new Vector4(m_WeightR, m_WeightG, m_WeightB, 0.0f));
	}

}

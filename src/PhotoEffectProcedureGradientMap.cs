/*
 * Recolours the image through a gradient. PreparePXShader picks a single or multi shader variant,
 * fills a 256-entry colour ramp from two or three colours and uploads it into a reused 256x1
 * texture, then sets the strength. ProcessEffect queues the private material copy afterwards.
 */
using UnityEngine;

public class PhotoEffectProcedureGradientMap : PhotoEffectProcedureBase
{
	public Color m_GradientColorLeft = Color.blue;
	public Color m_GradientColorRight = Color.green;
	public Color m_GradientColorMid = Color.yellow;
	public bool m_Use3GradientColors = false;	
	
	public bool m_UseSeparateColors = false;

	[Range(0, 100)]
	public float m_GradientIntensity = 0;
	
	Material m_Material;
	Texture2D gradientTexture;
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
			Material prefabMaterial = Resources.Load(materialResourcePath + "PhotoEffectGradientMap", typeof(Material)) as Material;
			m_Material = Material.Instantiate(prefabMaterial);
			Resources.UnloadAsset(prefabMaterial);
		}
	}
	
	//-----------------------------------
	// func
	//-----------------------------------
	void PreparePXShader()
	{
		// Both keywords are cleared first so exactly one variant stays enabled after the branch.
		m_Material.DisableKeyword("USE_GRADIENT_MAP_SINGLE");
		m_Material.DisableKeyword("USE_GRADIENT_MAP_MULTI");
		if (m_UseSeparateColors)
		{
			m_Material.EnableKeyword("USE_GRADIENT_MAP_MULTI");
		}
		else
		{
			m_Material.EnableKeyword("USE_GRADIENT_MAP_SINGLE");
		}
		
		Color[]gradient = new Color[256];
		ComputeGradient(gradient);
		
		// The texture is built once, clamped so lookups at the ends don't wrap, and refilled on
		// each call.
		if (null == gradientTexture)
		{
			gradientTexture = new Texture2D(256, 1);
			gradientTexture.name =  "ProcedureGradientMap - gradient";
			gradientTexture.wrapMode = TextureWrapMode.Clamp;
		}
		gradientTexture.SetPixels(gradient);
		gradientTexture.Apply();			
		m_Material.SetTexture("_GradientTex", gradientTexture);
		
		// Intensity 0–100 becomes 0–1.
		m_Material.SetFloat("_GradientIntensity", m_GradientIntensity * 0.01f);
	}
	void ComputeGradient(Color[]gradient)
	{
		int gradCount = 0;
		float time = 0;
		const float stepValue = 1.0f/128.0f;
		if (m_Use3GradientColors)
		{
			time = 0;
			// With three colours, entries 0–127 blend left toward mid as time rises by 1/128; time
			// then resets, so entry 128 is exactly the mid colour.
			while(gradCount<128)
			{
				gradient[gradCount] = m_GradientColorLeft * (1.0f-time) + m_GradientColorMid * time;
				++gradCount;
				time += stepValue;
			}
			
			time = 0;
			
			while(gradCount<256)
			{
				gradient[gradCount] = m_GradientColorMid * (1.0f-time) + m_GradientColorRight * time;
				++gradCount;
				time += stepValue;
			}
		}
		else
		{			
			time = 0;
			
			while(gradCount<256)
			{
				gradient[gradCount] = m_GradientColorLeft * (1.0f-time) + m_GradientColorRight * time;
				++gradCount;
				// Half-size steps spread one blend over all 256 entries: entry 128 has time 0.5,
				// an even mix of left and right.
				time += stepValue / 2.0f;
			}
		}
	}
}

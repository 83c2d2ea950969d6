/*
 * Applies a queued chain of materials to an input photo by alternating between two point-filtered
 * render textures. It then copies the last result into the output texture using a print material.
 * Callers set the input and output textures, queue materials with AddRenderCommand and call
 * ExecuteRenderBatch. That call can append a logo overlay, renders each pass through the child
 * PhotoEffectWall, and then resets the per-batch state. Logo placement is a normalized rectangle
 * built from the texture size, a scale percentage, the alignment and an aspect-ratio factor taken
 * from the input texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotoEditorRenderManager : MonoBehaviour
{
	/// <summary>
	/// Left uses PosX as the left edge, Right measures PosX in from the right edge, and Center
	/// ignores PosX.
	/// </summary>
	public enum E_LogoAllign
	{
		Left,
		Right,
		Center
	}

	private struct S_RenderCommand
	{
		public Material m_Material;

		public S_RenderCommand(Material material)
		{
			this.m_Material = material;
		}
	}

	public Camera m_PhotoCamera;

	public Material m_TelrotroLogo;

	/// <summary>
	/// Scale is a percentage: 100 draws the logo at its texture's pixel size relative to the photo
	/// size.
	/// </summary>
	[Range(10f, 1000f)]
	public float m_TelrotroLogoScaleX = 100f;

	[Range(10f, 1000f)]
	public float m_TelrotroLogoScaleY = 100f;

	/// <summary>
	/// Positions and alpha are normalized 0..1 values written into the logo material's _Rect and
	/// _Alpha.
	/// </summary>
	[Range(0f, 1f)]
	public float m_TelrotroLogoPosX;

	[Range(0f, 1f)]
	public float m_TelrotroLogoPosY;

	[Range(0f, 1f)]
	public float m_TelrotroLogoAlpha = 0.4f;

	public PhotoEditorRenderManager.E_LogoAllign m_TelrotroLogoAllign;

	public Material m_ModelNameLogo;

	[Range(10f, 1000f)]
	public float m_ModelNameLogoScaleX = 100f;

	[Range(10f, 1000f)]
	public float m_ModelNameLogoScaleY = 100f;

	[Range(0f, 1f)]
	public float m_ModelNameLogoPosX;

	[Range(0f, 1f)]
	public float m_ModelNameLogoPosY;

	[Range(0f, 1f)]
	public float m_ModelNameLogoAlpha = 0.4f;

	public PhotoEditorRenderManager.E_LogoAllign m_ModelNameLogoAllign;

	public bool m_RealtimeRender;

	/// <summary>
	/// Static, so every instance shares the same two textures, and each Awake replaces the list.
	/// </summary>
	private static List<RenderTexture> m_RenderTextures;

	private List<PhotoEditorRenderManager.S_RenderCommand> m_RenderBatch;

	private Texture m_InputTexture;

	private Texture m_OutputTexture;

	/// <summary>
	/// Index (0 or 1) of the texture holding the latest pass result.
	/// </summary>
	private int m_SourceRenderTextureIndex;

	private PhotoEffectWall m_PhotoWall;

	private Material m_PrintOutputMaterial;

	/// <summary>
	/// Overrides the final copy for one batch only; ExecuteRenderBatch sets it back to
	/// m_PrintOutputMaterial.
	/// </summary>
	private Material m_CustomMaterial;

	private Material m_TelrotroLogoMaterial;

	private Material m_ModelNameMaterial;

	private string m_ModelNameTextureName;

	private Texture m_ModelNameTexture;

	public string modelNameTextureName
	{
		get
		{
			return this.m_ModelNameTextureName;
		}
		set
		{
			this.SetModelNameLogoTextureName(value);
		}
	}

	private static string nameLogoTextureResourcePath
	{
		get
		{
			return "Textures/ModelNameLogos/";
		}
	}

	public void SetInputTexture(Texture inputTexture)
	{
		this.m_InputTexture = inputTexture;
	}

	public void SetOutputTexture(Texture outputTexture)
	{
		this.m_OutputTexture = outputTexture;
	}

	/// <summary>
	/// Needs m_PhotoWall to have been found in Awake, otherwise m_PrintOutputMaterial is null. The
	/// scale is reset to 1 after every batch, so set it before each ExecuteRenderBatch.
	/// </summary>
	public void SetOutputScale(float scale)
	{
		this.m_PrintOutputMaterial.SetFloat("_Scale", scale);
	}

	public void SetOutputMaterial(Material mat)
	{
		this.m_CustomMaterial = mat;
	}

	public void AddRenderCommand(Material material)
	{
		this.m_RenderBatch.Add(new PhotoEditorRenderManager.S_RenderCommand(material));
	}

	public void ExecuteRenderBatch(bool logos = true)
	{
		float validateAspectRatio = -1f;
		// A square output sets the global correction to 2 and builds a factor passed only to the
		// first pass. For example, a 3:2 photo size and a 4:3 input give 1.5 / 1.333 = 1.125. This
		// branch reads m_InputTexture, so an input must be set.
		if (null != this.m_OutputTexture && this.m_OutputTexture.width == this.m_OutputTexture.height)
		{
			Shader.SetGlobalFloat("_TelrotroRatioCorrection", 2f);
			validateAspectRatio = (float)ItemPhoto.photoSizeX / (float)ItemPhoto.photoSizeY / ((float)this.m_InputTexture.width / (float)this.m_InputTexture.height);
		}
		if (logos)
		{
			// The logo rect is recomputed against the current input and output, and it is queued
			// last so it draws over every effect.
			this.SetTelrotroLogo();
			this.AddRenderCommand(this.m_TelrotroLogoMaterial);
		}
		this.m_SourceRenderTextureIndex = 0;
		int renderCommandCount = this.m_RenderBatch.Count;
		int i;
		if (0 < renderCommandCount)
		{
			// The first pass reads the input texture and writes into texture 0.
			this.m_PhotoWall.Render(this.m_RenderBatch[0].m_Material, this.m_InputTexture, PhotoEditorRenderManager.m_RenderTextures[this.m_SourceRenderTextureIndex], validateAspectRatio);
			i = 1;
			while (i < renderCommandCount)
			{
				// Addition binds before &, so this is (source + 1) & 1, which toggles 0 to 1 and 1
				// to 0.
				int destinationRenderTextureIndex = this.m_SourceRenderTextureIndex + 1 & 1;
				this.m_PhotoWall.Render(this.m_RenderBatch[i].m_Material, PhotoEditorRenderManager.m_RenderTextures[this.m_SourceRenderTextureIndex], PhotoEditorRenderManager.m_RenderTextures[destinationRenderTextureIndex], -1f);
				this.m_SourceRenderTextureIndex = destinationRenderTextureIndex;
				i++;
			}
		}
		if (null != this.m_OutputTexture)
		{
			// The as cast yields null when the output is not a RenderTexture.
			this.m_PhotoWall.Render(this.m_CustomMaterial, PhotoEditorRenderManager.m_RenderTextures[this.m_SourceRenderTextureIndex], this.m_OutputTexture as RenderTexture, -1f);
		}
		// The queue, scale, global correction and custom material all return to defaults, so
		// per-batch settings must be reapplied before each call.
		this.m_RenderBatch.Clear();
		this.SetOutputScale(1f);
		Shader.SetGlobalFloat("_TelrotroRatioCorrection", 1f);
		this.m_CustomMaterial = this.m_PrintOutputMaterial;
	}

	/// <summary>
	/// With an empty batch and logos off, this stays at index 0 with whatever that texture last
	/// held.
	/// </summary>
	public RenderTexture GetLastUsedRenderTarget()
	{
		return PhotoEditorRenderManager.m_RenderTextures[this.m_SourceRenderTextureIndex];
	}

	private void Awake()
	{
		this.m_RenderBatch = new List<PhotoEditorRenderManager.S_RenderCommand>();
		PhotoEditorRenderManager.m_RenderTextures = new List<RenderTexture>();
		PhotoEditorRenderManager.m_RenderTextures.Add(new RenderTexture(ItemPhoto.photoSizeX, ItemPhoto.photoSizeY, 0, RenderTextureFormat.ARGB32));
		PhotoEditorRenderManager.m_RenderTextures.Add(new RenderTexture(ItemPhoto.photoSizeX, ItemPhoto.photoSizeY, 0, RenderTextureFormat.ARGB32));
		PhotoEditorRenderManager.m_RenderTextures[0].name = "EffectRenderTexture0";
		PhotoEditorRenderManager.m_RenderTextures[1].name = "EffectRenderTexture1";
		PhotoEditorRenderManager.m_RenderTextures[0].filterMode = FilterMode.Point;
		PhotoEditorRenderManager.m_RenderTextures[1].filterMode = FilterMode.Point;
		PhotoEditorRenderManager.m_RenderTextures[0].Create();
		PhotoEditorRenderManager.m_RenderTextures[1].Create();
		this.m_PhotoWall = base.GetComponentInChildren<PhotoEffectWall>();
		if (null != this.m_PhotoWall)
		{
			this.m_PhotoWall.Initialize(this.m_PhotoCamera);
			// Instantiating the material copies it, so SetOutputScale does not modify the wall's
			// shared material asset.
			this.m_PrintOutputMaterial = (UnityEngine.Object.Instantiate(this.m_PhotoWall.GetComponent<Renderer>().sharedMaterial) as Material);
			this.m_CustomMaterial = this.m_PrintOutputMaterial;
		}
		// Copies let SetVector and SetFloat change placement without touching the assigned
		// material assets.
		this.m_ModelNameMaterial = (UnityEngine.Object.Instantiate(this.m_ModelNameLogo) as Material);
		this.m_TelrotroLogoMaterial = (UnityEngine.Object.Instantiate(this.m_TelrotroLogo) as Material);
		Shader.SetGlobalFloat("_TelrotroRatioCorrection", 1f);
		this.SetTelrotroLogo();
	}

	private void OnDestroy()
	{
		// Going through the property unloads any model-name texture that is currently loaded.
		this.modelNameTextureName = null;
		if (null != PhotoEditorRenderManager.m_RenderTextures[0])
		{
			UnityEngine.Object.Destroy(PhotoEditorRenderManager.m_RenderTextures[0]);
		}
		if (null != PhotoEditorRenderManager.m_RenderTextures[1])
		{
			UnityEngine.Object.Destroy(PhotoEditorRenderManager.m_RenderTextures[1]);
		}
	}

	/// <summary>
	/// Unloads the previous texture before loading the new one from Resources. If the load finds
	/// nothing, the stored name is cleared to null.
	/// </summary>
	private void SetModelNameLogoTextureName(string textureName)
	{
		if (null != this.m_ModelNameTexture)
		{
			Resources.UnloadAsset(this.m_ModelNameTexture);
		}
		this.m_ModelNameTextureName = textureName;
		if (null != this.m_ModelNameMaterial && textureName != null)
		{
			this.m_ModelNameTexture = (Resources.Load(PhotoEditorRenderManager.nameLogoTextureResourcePath + this.m_ModelNameTextureName, typeof(Texture)) as Texture);
			if (null != this.m_ModelNameTexture)
			{
				this.m_ModelNameMaterial.SetTexture("_LogoTex", this.m_ModelNameTexture);
				// Example: a 200-pixel-wide texture at scale 100 on a 1000-pixel-wide photo gives
				// 200 * 100 * 0.01 / 1000 = 0.2.
				float rectSizeX = (float)this.m_ModelNameTexture.width * this.m_ModelNameLogoScaleX * 0.01f / (float)ItemPhoto.photoSizeX;
				float rectSizeY = (float)this.m_ModelNameTexture.height * this.m_ModelNameLogoScaleY * 0.01f / (float)ItemPhoto.photoSizeY;
				Vector4 rect = Vector4.zero;
				if (this.m_ModelNameLogoAllign != PhotoEditorRenderManager.E_LogoAllign.Left)
				{
					if (this.m_ModelNameLogoAllign != PhotoEditorRenderManager.E_LogoAllign.Right)
					{
						if (this.m_ModelNameLogoAllign == PhotoEditorRenderManager.E_LogoAllign.Center)
						{
							// With a width of 0.2, centering gives 0.5 - 0.1 = 0.4.
							rect.x = 0.5f - 0.5f * rectSizeX;
						}
					}
					else
					{
						// With PosX 0.05 and a width of 0.2, the left edge is 1 - 0.05 - 0.2 =
						// 0.75.
						rect.x = 1f - this.m_ModelNameLogoPosX - rectSizeX;
					}
				}
				else
				{
					rect.x = this.m_ModelNameLogoPosX;
				}
				float varValidateAspectRatio = 1f;
				if (null != this.m_InputTexture)
				{
					varValidateAspectRatio = (float)ItemPhoto.photoSizeX / (float)ItemPhoto.photoSizeY / ((float)this.m_InputTexture.width / (float)this.m_InputTexture.height);
				}
				rect.y = this.m_ModelNameLogoPosY;
				// Only the width is scaled by the aspect factor; the height stays in photo units.
				rect.z = rectSizeX * varValidateAspectRatio;
				rect.w = rectSizeY;
				this.m_ModelNameMaterial.SetVector("_Rect", rect);
				this.m_ModelNameMaterial.SetFloat("_Alpha", this.m_ModelNameLogoAlpha);
			}
			else
			{
				this.m_ModelNameTextureName = null;
			}
		}
	}

	/// <summary>
	/// Does nothing unless the material has a _LogoTex texture.
	/// </summary>
	private void SetTelrotroLogo()
	{
		if (null != this.m_TelrotroLogoMaterial && null != this.m_TelrotroLogoMaterial.GetTexture("_LogoTex"))
		{
			float rectSizeX = (float)this.m_TelrotroLogoMaterial.GetTexture("_LogoTex").width * this.m_TelrotroLogoScaleX * 0.01f / (float)ItemPhoto.photoSizeX;
			float rectSizeY = (float)this.m_TelrotroLogoMaterial.GetTexture("_LogoTex").height * this.m_TelrotroLogoScaleY * 0.01f / (float)ItemPhoto.photoSizeY;
			Vector4 rect = Vector4.zero;
			if (this.m_TelrotroLogoAllign != PhotoEditorRenderManager.E_LogoAllign.Left)
			{
				if (this.m_TelrotroLogoAllign != PhotoEditorRenderManager.E_LogoAllign.Right)
				{
					if (this.m_TelrotroLogoAllign == PhotoEditorRenderManager.E_LogoAllign.Center)
					{
						rect.x = 0.5f - 0.5f * rectSizeX;
					}
				}
				else
				{
					rect.x = 1f - this.m_TelrotroLogoPosX - rectSizeX;
				}
			}
			else
			{
				rect.x = this.m_TelrotroLogoPosX;
			}
			float validateAspectRatio = 1f;
			if (null != this.m_InputTexture)
			{
				validateAspectRatio = (float)ItemPhoto.photoSizeX / (float)ItemPhoto.photoSizeY / ((float)this.m_InputTexture.width / (float)this.m_InputTexture.height);
			}
			// For square output, multiplying by the input aspect cancels the input term, leaving
			// photoSizeX / photoSizeY. This line reads m_InputTexture without checking it.
			if (null != this.m_OutputTexture && this.m_OutputTexture.width == this.m_OutputTexture.height)
			{
				validateAspectRatio *= (float)this.m_InputTexture.width / (float)this.m_InputTexture.height;
			}
			rect.y = this.m_TelrotroLogoPosY;
			rect.z = rectSizeX * validateAspectRatio;
			rect.w = rectSizeY;
			this.m_TelrotroLogoMaterial.SetVector("_Rect", rect);
			this.m_TelrotroLogoMaterial.SetFloat("_Alpha", this.m_TelrotroLogoAlpha);
		}
	}
}

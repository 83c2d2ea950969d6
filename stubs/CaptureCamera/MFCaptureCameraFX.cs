// Stand-in for the camera-capture image effect plug-in: a component on a camera that copies every
// frame the camera renders into a target texture, through an optional blit material.
using UnityEngine;

public class MFCaptureCameraFX : MonoBehaviour
{
	private Material m_BlitMaterial;
	private int m_BlitPass = -1;

	public RenderTexture Target
	{
		get;
		set;
	}

	/// <summary>
	/// A null material (pass -1) copies the frame as it is.
	/// </summary>
	public void SetBlitMaterial(Material material, int pass)
	{
		m_BlitMaterial = material;
		m_BlitPass = pass;
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (Target != null)
		{
			Graphics.Blit(source, Target, m_BlitMaterial, m_BlitPass);
		}
		Graphics.Blit(source, destination);
	}
}

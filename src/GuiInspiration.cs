using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An image that shows the box art of the model being built, as a model to look at; Reinit points every
/// one of them at another model.
/// </summary>
public class GuiInspiration : MonoBehaviour
{
	private static readonly List<GuiInspiration> m_Instances = new List<GuiInspiration>();

	private Material m_Material;

	/// <summary>
	/// Shows the box art of the product with this package name, where it is known.
	/// </summary>
	public static void Reinit(string packageName)
	{
		ProductIndexLoader loader = ProductIndexLoader.Instance;
		ProductInfo info = loader != null ? loader.productInfo.Find(item => item.PackageName == packageName) : null;

		if (info == null || info.BoxArt == null)
		{
			return;
		}

		foreach (GuiInspiration inspiration in m_Instances)
		{
			inspiration.Show(info.BoxArt);
		}
	}

	protected void Awake()
	{
		m_Instances.Add(this);
	}

	protected void OnDestroy()
	{
		m_Instances.Remove(this);

		if (m_Material != null)
		{
			Object.Destroy(m_Material);
		}
	}

	private void Show(Texture art)
	{
		GuiImage image = GetComponent<GuiImage>();

		if (image == null || image.Material == null)
		{
			return;
		}

		// The image draws with its own copy of its material, so the art shows on it alone.
		if (m_Material == null)
		{
			m_Material = new Material(image.Material);
			image.Material = m_Material;
		}

		m_Material.mainTexture = art;
	}
}

using UnityEngine;

/// <summary>
/// A background as the studio's background list shows it; its material is made by the list.
/// </summary>
public class ItemBackground
{
	public ItemBackground(BackgroundBase inBackground)
	{
		background = inBackground;
	}

	public BackgroundBase background
	{
		get;
		private set;
	}

	public Material m_Material;

	public void Destroy()
	{
		if (m_Material != null)
		{
			Object.Destroy(m_Material);
			m_Material = null;
		}
	}
}

using UnityEngine;

/// <summary>
/// An image: a material (none draws nothing), tinted by a colour, showing the UV rect Mapping of it.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiImage")]
public class GuiImage : GuiWidget
{
	[SerializeField] private Material m_Material;
	[SerializeField] private Color m_Color = Color.white;
	[SerializeField] private Rect m_Mapping = new Rect(0f, 0f, 1f, 1f);

	public Material Material
	{
		get { return m_Material; }
		set { m_Material = value; }
	}

	public Color Color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public Rect Mapping
	{
		get { return m_Mapping; }
		set { m_Mapping = value; }
	}
}

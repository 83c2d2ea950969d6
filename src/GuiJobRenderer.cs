using UnityEngine;

/// <summary>
/// One job slot of the jobs list: the thumbnail of a used job (its "Image" child shows Texture through
/// Mapping), the slot that creates a job, or an empty one. The child named after the type is shown, and
/// "Current" marks the job being worked on.
/// </summary>
public class GuiJobRenderer : GuiListItemRenderer
{
	public enum E_Type
	{
		Used,
		Create,
		Empty,
	}

	private const string IMAGE = "Image";
	private const string CURRENT = "Current";
	private const string BUTTON_DELETE = "ButtonDelete";

	private GuiImage m_Image;
	private E_Type m_Type;
	private bool m_IsCurrent;
	private Texture m_Texture;

	public E_Type Type
	{
		get { return m_Type; }
		set
		{
			m_Type = value;

			foreach (E_Type type in System.Enum.GetValues(typeof(E_Type)))
			{
				GuiBehaviour group = GetChild(type.ToString(), false);

				if (group != null)
				{
					group.IsVisible = type == m_Type;
				}
			}
		}
	}

	public bool IsCurrent
	{
		get { return m_IsCurrent; }
		set
		{
			m_IsCurrent = value;

			GuiBehaviour current = GetChild(CURRENT, false);

			if (current != null)
			{
				current.IsVisible = value;
			}
		}
	}

	public Texture Texture
	{
		get { return m_Texture; }
		set
		{
			m_Texture = value;

			if (m_Image != null && m_Image.Material != null)
			{
				m_Image.Material.mainTexture = value;
			}
		}
	}

	public Rect Mapping
	{
		get { return m_Image != null ? m_Image.Mapping : new Rect(0f, 0f, 1f, 1f); }
		set
		{
			if (m_Image != null)
			{
				m_Image.Mapping = value;
			}
		}
	}

	public GuiButton ButtonDelete
	{
		get;
		private set;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		m_Image = GetChild<GuiImage>(IMAGE, false);
		ButtonDelete = GetChild<GuiButton>(BUTTON_DELETE, true);

		// Each slot shows its own thumbnail, so it draws with its own copy of the material.
		if (m_Image != null && m_Image.Material != null)
		{
			m_Image.Material = new Material(m_Image.Material);
		}
	}

	protected override void OnDeinitialize()
	{
		if (m_Image != null && m_Image.Material != null)
		{
			Object.Destroy(m_Image.Material);
		}

		base.OnDeinitialize();
	}
}

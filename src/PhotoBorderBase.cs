using UnityEngine;

/// <summary>
/// A photo border of the editor: its frame material is drawn over the photo as one pass of the
/// render batch. A border without a material is the plain photo.
/// </summary>
public class PhotoBorderBase : MonoBehaviour
{
	[SerializeField]
	private int m_Id;

	[SerializeField]
	private Material m_Material;

	private RenderTexture m_TextureRender;

	public int id
	{
		get
		{
			return this.m_Id;
		}
	}

	/// <summary>
	/// The icon of the border in the editor's list, drawn over the selected photo.
	/// </summary>
	public Texture textureRender
	{
		get
		{
			return this.m_TextureRender;
		}
	}

	private void Awake()
	{
		// The same icon size as the effects.
		this.m_TextureRender = new RenderTexture(168, 100, 0, RenderTextureFormat.ARGB32);
		this.m_TextureRender.name = "PhotoBorder_" + this.m_Id;
		// Registers only if the editor already exists at Awake.
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.photoEffectManager.RegisterPhotoBorder(this);
		}
	}

	private void OnDestroy()
	{
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.photoEffectManager.UnregisterPhotoBorder(this);
		}
		UnityEngine.Object.Destroy(this.m_TextureRender);
	}

	/// <summary>
	/// Queues the frame, and records the border on the item only for a full, non-thumbnail render.
	/// </summary>
	public void ProcessBorder(ItemPhoto item, bool thumbnail)
	{
		if (null != this.m_Material)
		{
			PhotoEditor.Instance.photoRenderManager.AddRenderCommand(this.m_Material);
		}
		if (item != null && !thumbnail)
		{
			item.SetDesiredBorder(this.id);
		}
	}
}

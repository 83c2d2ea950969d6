using UnityEngine;

/// <summary>
/// One photo of a model's album: its entry in the model's PhotoMeta and the textures and
/// materials the editor and the galleries show it with. The full image and the thumbnail are
/// loaded from the save files on first use.
/// </summary>
public class ItemPhoto
{
	/// <summary>
	/// Size of the edited photo: every render target of the editor has it.
	/// </summary>
	public static int photoSizeX = 960;
	public static int photoSizeY = 640;

	/// <summary>
	/// Width of the thumbnails; their height follows the image's aspect.
	/// </summary>
	private const int THUMBNAIL_SIZE_X = 240;
	private const int THUMBNAIL_JPEG_QUALITY = 90;

	private PhotoMeta.ItemData m_Data;
	private readonly string m_ModelName;
	private Texture m_TextureFull;
	private Texture m_TextureThumbnail;
	private Material m_MaterialFull;

	public ItemPhoto(PhotoMeta.ItemData data, string modelName)
	{
		m_Data = data;
		m_ModelName = modelName;
		effectIdDesire = data.EffectId;
		borderIdDesire = data.BorderId;
	}

	/// <summary>
	/// The aspect the photos are taken at: the screen's.
	/// </summary>
	public static float screenAspectRatio
	{
		get { return (float)Screen.width / (float)Screen.height; }
	}

	/// <summary>
	/// The model key the photo is saved under (its package name, or its name).
	/// </summary>
	public string modelName
	{
		get { return m_ModelName; }
	}

	public PhotoMeta.ItemData data
	{
		get { return m_Data; }
	}

	/// <summary>
	/// The effect and border saved with the photo.
	/// </summary>
	public int effectId
	{
		get { return m_Data.EffectId; }
	}

	public int borderId
	{
		get { return m_Data.BorderId; }
	}

	/// <summary>
	/// The effect and border of the editor's last full render; UpgradeAndSaveThumbnail saves them.
	/// </summary>
	public int effectIdDesire
	{
		get;
		private set;
	}

	public int borderIdDesire
	{
		get;
		private set;
	}

	/// <summary>
	/// The photo as taken; setting null releases it.
	/// </summary>
	public Texture textureFull
	{
		get
		{
			if (m_TextureFull == null)
			{
				m_TextureFull = GameSave.LoadPhoto(m_ModelName, m_Data.Guid);
			}
			return m_TextureFull;
		}
		set
		{
			if (m_TextureFull != null && m_TextureFull != value)
			{
				Object.Destroy(m_TextureFull);
			}
			m_TextureFull = value;
		}
	}

	/// <summary>
	/// The target the editor renders the photo into, with its effect, border and logos. The
	/// editor owns it and lends it to the photo it shows.
	/// </summary>
	public RenderTexture textureRender
	{
		get;
		set;
	}

	public Texture textureThumbnail
	{
		get
		{
			if (m_TextureThumbnail == null)
			{
				m_TextureThumbnail = GameSave.LoadPhotoThumbnail(m_ModelName, m_Data.Guid);
			}
			return m_TextureThumbnail;
		}
	}

	/// <summary>
	/// The material of the full image; setting null releases it.
	/// </summary>
	public Material materialFull
	{
		get
		{
			return m_MaterialFull;
		}
		set
		{
			if (m_MaterialFull != null && m_MaterialFull != value)
			{
				Object.Destroy(m_MaterialFull);
			}
			m_MaterialFull = value;
		}
	}

	/// <summary>
	/// The material of textureRender, owned by the editor like the texture.
	/// </summary>
	public Material materialRender
	{
		get;
		set;
	}

	/// <summary>
	/// The thumbnail's material, made by the list that shows it and released with the photo.
	/// </summary>
	public Material materialThumbnail
	{
		get;
		set;
	}

	public void SetDesiredEffect(int id)
	{
		effectIdDesire = id;
	}

	public void SetDesiredBorder(int id)
	{
		borderIdDesire = id;
	}

	/// <summary>
	/// Saves the rendered photo as the new thumbnail and its effect and border in the meta.
	/// </summary>
	public void UpgradeAndSaveThumbnail()
	{
		if (textureRender != null)
		{
			Texture2D thumbnail = SaveThumbnail(m_ModelName, m_Data.Guid, textureRender);
			if (m_TextureThumbnail != null)
			{
				Object.Destroy(m_TextureThumbnail);
			}
			m_TextureThumbnail = thumbnail;
			if (materialThumbnail != null)
			{
				materialThumbnail.mainTexture = thumbnail;
			}
		}

		m_Data.EffectId = effectIdDesire;
		m_Data.BorderId = borderIdDesire;
		PhotoMeta meta = PhotoMeta.Load(m_ModelName);
		meta.UpdateItem(m_Data);
		meta.Save();
	}

	public void Destroy()
	{
		textureFull = null;
		materialFull = null;
		if (m_TextureThumbnail != null)
		{
			Object.Destroy(m_TextureThumbnail);
			m_TextureThumbnail = null;
		}
		if (materialThumbnail != null)
		{
			Object.Destroy(materialThumbnail);
			materialThumbnail = null;
		}
		textureRender = null;
		materialRender = null;
	}

	/// <summary>
	/// Scales the image down to a thumbnail, saves it as JPEG and returns it.
	/// </summary>
	public static Texture2D SaveThumbnail(string modelName, string guid, Texture image)
	{
		int height = Mathf.Max(1, Mathf.RoundToInt(THUMBNAIL_SIZE_X * (float)image.height / (float)image.width));
		RenderTexture target = RenderTexture.GetTemporary(THUMBNAIL_SIZE_X, height, 0, RenderTextureFormat.ARGB32);
		Graphics.Blit(image, target);
		Texture2D thumbnail = RenderUtils.RenderTextureToTexture2D(target, TextureFormat.RGB24);
		RenderTexture.ReleaseTemporary(target);

		GameSave.SavePhotoThumbnail(modelName, guid, thumbnail, true, THUMBNAIL_JPEG_QUALITY);
		return thumbnail;
	}
}

using UnityEngine;

/// <summary>
/// One entry of the stickers inventory.
/// </summary>
public class ItemSticker
{
	public ItemSticker(Sticker sticker)
	{
		Sticker = sticker;
	}

	public Sticker Sticker
	{
		get;
		private set;
	}

	public Category Category
	{
		get { return Sticker.category; }
	}

	public Texture GuiTexture
	{
		get { return Sticker.texture; }
	}

	public Rect GuiMapping
	{
		get { return Sticker.mapping; }
	}

	public int NameId
	{
		get { return Sticker.nameTextId; }
	}

	/// <summary>
	/// The thumbnail material, made by the first renderer that shows the item.
	/// </summary>
	public Material GuiMaterial
	{
		get;
		set;
	}

	/// <summary>
	/// The inventory shows one category at a time, so no item is set apart from the one before.
	/// </summary>
	public bool ShowSeparator
	{
		get { return false; }
	}

	public void Destroy()
	{
		if (GuiMaterial != null)
		{
			Object.Destroy(GuiMaterial);
			GuiMaterial = null;
		}
	}
}

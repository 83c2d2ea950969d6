using System.Collections.Generic;

/// <summary>
/// The stickers that can be put on the model, and the decals of the model's sticker records.
/// </summary>
public static partial class StickerShop
{
	static readonly List<Sticker> s_Stickers = new List<Sticker>();

	internal static void Register(Sticker sticker)
	{
		if (!s_Stickers.Contains(sticker))
		{
			s_Stickers.Add(sticker);
		}
	}

	internal static void Unregister(Sticker sticker)
	{
		s_Stickers.Remove(sticker);
	}

	/// <summary>
	/// The sticker with the name a save keeps, or null.
	/// </summary>
	public static Sticker FindSticker(string name)
	{
		return s_Stickers.Find(s => s != null && s.name == name);
	}

	/// <summary>
	/// Drops the decals of the model's stickers. Decals are made by the sticker workbench, which
	/// is not written yet; until then none exist.
	/// </summary>
	public static void Clear()
	{
	}

	/// <summary>
	/// Makes the decals of Game.Instance.Model.Stickers again. Decals are made by the sticker
	/// workbench, which is not written yet; until then there are none to make.
	/// </summary>
	public static void RefreshStickers()
	{
	}
}

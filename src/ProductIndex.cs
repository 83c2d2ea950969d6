using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The products of the shop by kind, as the server's ProductIndex.json lists them and GameSave
/// keeps them.
/// </summary>
public class ProductIndex
{
	public List<BargainInfo> bargainInfo = new List<BargainInfo>();
	public List<ModelInfo> modelInfo = new List<ModelInfo>();
	public List<PaintInfo> paintInfo = new List<PaintInfo>();
	public List<StickerInfo> stickerInfo = new List<StickerInfo>();

	public string BargainInfoToJson()
	{
		return ToJson(bargainInfo);
	}

	public string ModelInfoToJson()
	{
		return ToJson(modelInfo);
	}

	public string PaintInfoToJson()
	{
		return ToJson(paintInfo);
	}

	public string StickerInfoToJson()
	{
		return ToJson(stickerInfo);
	}

	/// <summary>
	/// Box art is a live texture that BoxArtLoader puts into the products, so it is left out while
	/// the list is written and put back after.
	/// </summary>
	private static string ToJson<T>(List<T> items) where T : ProductInfo
	{
		Texture2D[] boxArts = new Texture2D[items.Count];
		for (int i = 0; i < items.Count; i++)
		{
			boxArts[i] = items[i].BoxArt;
			items[i].BoxArt = null;
		}

		try
		{
			return JsonMapper.ToJson(items);
		}
		finally
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].BoxArt = boxArts[i];
			}
		}
	}
}

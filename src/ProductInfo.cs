/*
 * Describes purchasable products as serializable data classes. ProductIndexVersion holds an index
 * version with a compatible revision range and round-trips through LitJson. ProductInfo carries
 * the shared shop, package and display fields for the model, bargain, paint and sticker
 * subclasses. Each subclass reports its kind through ProductType and has a copy constructor that
 * chains to the base one. StickerInfo can also be built from a category id and a localized name
 * id.
 */
using System;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

public sealed class ProductIndexVersion
{
    public int m_Version;
    public int m_CompatibleRevMin;
    public int m_CompatibleRevMax;

    public ProductIndexVersion()
    {
    }

    /// <summary>
    /// Copies the three values; a null piv throws NullReferenceException.
    /// </summary>
    public ProductIndexVersion(ProductIndexVersion piv)
    {
        m_Version = piv.m_Version;
        m_CompatibleRevMin = piv.m_CompatibleRevMin;
        m_CompatibleRevMax = piv.m_CompatibleRevMax;
    }

    public ProductIndexVersion(int version, int compatibleRevMin, int compatibleRevMax)
    {
        m_Version = version;
        m_CompatibleRevMin = compatibleRevMin;
        m_CompatibleRevMax = compatibleRevMax;
    }

    /// <summary>
    /// LitJson's JsonMapper writes the public fields; pretty_print changes only the layout.
    /// </summary>
    public string ToJson(bool pretty_print = false)
    {
        JsonWriter writer = new JsonWriter();
        writer.PrettyPrint = pretty_print;
        JsonMapper.ToJson(this, writer);
        string json = writer.ToString();
        return json;
    }

    public static ProductIndexVersion FromJson(string json_data)
    {
        // Null or empty input yields version 0 with both compatible revisions at -1, without
        // parsing.
        if (string.IsNullOrEmpty(json_data))
        {
            return new ProductIndexVersion(0, -1, -1);
        }

        // Malformed JSON makes JsonMapper throw, and nothing here catches it.
        ProductIndexVersion product = JsonMapper.ToObject<ProductIndexVersion>(json_data);
        return product;
    }

    public override string ToString()
    {
        return "Version=" + m_Version + ", CompatibleRevMin=" + m_CompatibleRevMin + ", CompatibleRevMax=" + m_CompatibleRevMax;
    }
}

[Serializable]
public abstract class ProductInfo
{
    [Serializable]
    public struct PackageSizeInfo
    {
        public int Uncompressed;
        public int Compressed;
    }

    public bool Visible;
    public bool Free;
    public bool ComingSoon;
    public bool HasVoucher;
    public int  Version;

    public string PackageName;
    public string MainAssetName;

    [Header("GUI")]
    [LocalizedTextID(false)]
    public int DisplayNameId;
    [LocalizedTextID(false)]
    public int DescriptionId;
    public string    Category;
    public Texture2D BoxArt;

    [Header("Shop")]
    public float  Price;
    public string ProductIdGooglePlay;
    public string ProductIdAppleAppStore;
    public string SearchKeywords;
    public int    NumberOfItems;

    /// <summary>
    /// Hidden from the Inspector but still serialized as public fields.
    /// </summary>
    [HideInInspector]
    public PackageSizeInfo PackageSize;
    [HideInInspector]
    public PackageSizeInfo BoxArtSize;

#region Getters/Setters
    /// <summary>
    /// A Version of 0 or below means there is no downloadable package; UpdateVersion raises it by
    /// one on each call.
    /// </summary>
    public bool IsDownloadable
    {
        get { return Version > 0; }
    }

    public string ProductId
    {
        get { return PackageName; }
    }

    public abstract E_ProductType ProductType { get; }
#endregion

    /// <summary>
    /// Copies field by field. BoxArt and the strings are references, so both instances share them.
    /// </summary>
    public ProductInfo(ProductInfo source)
    {
        Visible         = source.Visible;
        Free            = source.Free;
        ComingSoon      = source.ComingSoon;
        HasVoucher      = source.HasVoucher;
        Version         = source.Version;
        PackageName     = source.PackageName;
        MainAssetName   = source.MainAssetName;
        DisplayNameId   = source.DisplayNameId;
        DescriptionId   = source.DescriptionId;
        Category        = source.Category;
        BoxArt          = source.BoxArt;
        Price           = source.Price;
        ProductIdGooglePlay = source.ProductIdGooglePlay;
        ProductIdAppleAppStore = source.ProductIdAppleAppStore;
        SearchKeywords  = source.SearchKeywords;
        NumberOfItems   = source.NumberOfItems;
        PackageSize     = source.PackageSize;
        BoxArtSize      = source.BoxArtSize;
    }

    protected ProductInfo()
    {
    }

    public void UpdateVersion()
    {
        ++Version;
    }

    /// <summary>
    /// True when every bit of specific is set in flags. With a combined specific, all of its kinds
    /// must be present; a zero specific always matches.
    /// </summary>
    public static bool IsType(E_ProductType flags, E_ProductType specific)
    {
        return (flags & specific) == specific;
    }
}

[Serializable]
public sealed class ModelInfo : ProductInfo
{
    public int Feature1Id;
    public int Feature2Id;
    public int Feature3Id;
    public int Feature4Id;

    public E_Difficulty Difficulty;

    public string HashTag;
    public string AmazonASIN;

    public string[] InspirationImages;

    public string AboutURL;

    public bool   ExpertModeEnabled;

    #region Getters/Setters
    public override E_ProductType ProductType
    {
        get { return E_ProductType.Model; }
    }
    #endregion

    public ModelInfo()
    {
    }

    /// <summary>
    /// HashTag is copied along with the other model fields.
    /// </summary>
    public ModelInfo(ModelInfo source) : base(source)
    {
        Feature1Id = source.Feature1Id;
        Feature2Id = source.Feature2Id;
        Feature3Id = source.Feature3Id;
        Feature4Id = source.Feature4Id;
        Difficulty = source.Difficulty;
        HashTag    = source.HashTag;
        AmazonASIN = source.AmazonASIN;
        // The array reference is shared, not duplicated.
        InspirationImages = source.InspirationImages;
        AboutURL     = source.AboutURL;
        ExpertModeEnabled = source.ExpertModeEnabled;
    }
}

[Serializable]
public sealed class BargainInfo : ProductInfo
{
    public List<BargainItemInfo> BargainItemInfo;

    #region Getters/Setters
    public override E_ProductType ProductType
    {
        get { return E_ProductType.Bargain; }
    }
    #endregion

    public BargainInfo()
    {
    }

    public BargainInfo(BargainInfo source) : base(source)
    {
    }
}

[Serializable]
public sealed class BargainItemInfo
{
    public E_ProductType ItemType;
    public string        PackageName;
}

[Serializable]
public sealed class PaintInfo : ProductInfo
{
    public PaintInfo() : base()
    {
    }

    public PaintInfo(PaintInfo source) : base(source)
    {
    }

    #region Getters/Setters
    public override E_ProductType ProductType
    {
        get { return E_ProductType.Paint; }
    }
    #endregion
}

[Serializable]
public sealed class StickerInfo : ProductInfo
{
    public StickerInfo() : base()
    {
    }
   
    public StickerInfo(string categoryId, int categoryNameId) : this()
    {
        // Strips an optional leading "stickers_" and trailing "_prefab". For example,
        // "stickers_cars_prefab" gives start 9 and end 13, so PackageName becomes
        // "stickerSet_cars".
        int start = categoryId.FastStartsWith("stickers_") ? "stickers_".Length : 0;
        int end = categoryId.FastEndsWith("_prefab") ? categoryId.Length - "_prefab".Length : categoryId.Length;
        // If the prefix and suffix overlap, as in "stickers_prefab", count is -1 and Substring
        // throws.
        int count = end - start;
        // Splits the localized name before each capital that is not the first character, so
        // "RaceCars" becomes "Race" and "Cars", stored as "race,cars".
        string[] displayWords = System.Text.RegularExpressions.Regex.Split(TextDatabase.Localize[categoryNameId], @"(?<!^)(?=[A-Z])");
        
        PackageName   = "stickerSet_" + categoryId.Substring(start, count);
        // The full id, affixes included, stays the main asset name and the category.
        MainAssetName = categoryId;
        DisplayNameId = categoryNameId;
        Category      = categoryId;
        SearchKeywords = string.Join(",", displayWords).ToLower();
    }

    public StickerInfo(StickerInfo source) : base(source)
    {
    }

#region Getters/Setters
    public override E_ProductType ProductType
    {
        get {
            return E_ProductType.Sticker;
        }
    }
#endregion
}

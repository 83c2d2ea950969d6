/*
 * Keeps per-model photo metadata as a list of items, each keyed by a GUID and holding a timestamp
 * plus chosen effect and border ids, stored as JSON through GameSave. Load and LoadAll build
 * instances from stored JSON; GetNewItem, UpdateItem and DeleteItem edit only the in-memory list,
 * and nothing is written until Save sorts the list and writes it back.
 */
using System;
using LitJson;
using UnityEngine;

public sealed class PhotoMeta
{
    public struct ItemData
    {
        public string Guid;
        public string DateTime;
        public int EffectId;
        public int BorderId;
    }

    [SerializeField]
    private FastList<PhotoMeta.ItemData> m_Items = new FastList<PhotoMeta.ItemData>();
    private readonly string m_ModelName;

    /// <summary>
    /// Year-first and zero-padded, so an ordinal string compare orders timestamps by time; Save
    /// relies on this.
    /// </summary>
    public const string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.ff";

    private PhotoMeta( string modelName )
    {
        this.m_ModelName = modelName;
    }

    public string ModelName
    {
        get { return this.m_ModelName; }
    }

    public static PhotoMeta Load( string modelName )
    {
        PhotoMeta meta = new PhotoMeta( modelName );

        var json = GameSave.LoadPhotoMeta( modelName );
        meta.m_Items = JsonMapper.ToObject<FastList<ItemData>>(json);
        return meta;
    }

    public static PhotoMeta[] LoadAll()
    {
        string[] guids;
        string[] alljsons;
        // Parallel arrays: each guid becomes the ModelName of the instance built from the JSON at
        // the same position.
        GameSave.LoadPhotoMetas( out guids, out alljsons );
        var result = new PhotoMeta[guids.Length];

        for ( int i = 0, iend = guids.Length; i < iend; ++i )
        {
            PhotoMeta meta = new PhotoMeta( guids[i] );
            meta.m_Items = JsonMapper.ToObject<FastList<ItemData>>(alljsons[i]);
            result[i] = meta;
        }

        return result;
    }

    public void Save()
    {
        // Comparing y with x gives descending order, newest item first.
        this.m_Items.Sort( ( PhotoMeta.ItemData x, PhotoMeta.ItemData y ) =>
            String.CompareOrdinal( y.DateTime, x.DateTime ) );

        var json = JsonMapper.ToJson( this.m_Items );
        GameSave.SavePhotoMeta( this.m_ModelName, json );
    }

    /// <summary>
    /// Returns a copy of the struct; later edits must go back through UpdateItem, which matches by
    /// Guid. EffectId and BorderId start at 0.
    /// </summary>
    public ItemData GetNewItem()
    {
        ItemData result = new ItemData();
        result.Guid = System.Guid.NewGuid().ToString();
        result.DateTime = System.DateTime.Now.ToString( DATE_TIME_FORMAT );

        m_Items.Add( result );

        return result;
    }

    /// <summary>
    /// An unknown Guid leaves the list unchanged.
    /// </summary>
    public void DeleteItem( PhotoMeta.ItemData itemData )
    {
        int fIndex = this.m_Items.FindIndex(( p ) =>
        {
            return p.Guid == itemData.Guid;
        } );

        if (fIndex != -1)
        {
            this.m_Items.RemoveAt( fIndex );
        }
    }

    public void UpdateItem( PhotoMeta.ItemData itemData )
    {
        int fIndex = this.m_Items.FindIndex( ( p ) =>
        {
            return p.Guid == itemData.Guid;
        } );

        if (fIndex != -1)
        {
            this.m_Items[fIndex] = itemData;
        }
    }

    public int ItemsCount()
    {
        return m_Items.Count;
    }

    /// <summary>
    /// An out-of-range index yields a default item whose Guid is null.
    /// </summary>
    public ItemData GetExistingItem(int itemIndex)
    {
        if( itemIndex < 0 || itemIndex >= m_Items.Count )
        {
            return default(PhotoMeta.ItemData);
        }

        return m_Items[ itemIndex ];
    }
}

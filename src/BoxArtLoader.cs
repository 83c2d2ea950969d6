/*
 * Downloads product box-art textures as DLC asset bundles, shares each texture among BoxArt
 * requesters and keeps a small cache of them. DownloadBoxArt looks the product up through
 * ProductIndexLoader, then either reuses a cached entry or starts a DlcPackage coroutine and
 * queues a pending entry in m_downloadCache. OnBoxArtLoaded later moves that entry into m_cache,
 * hands the texture to the ProductInfo and raises BoxArtLoaded. Each CachedBoxArt tracks its
 * BoxArt subscribers: ProductInfo.BoxArt is set while subscribers remain and cleared when the last
 * one leaves. Update separately walks the product list to pre-download art, and a network reload
 * of the product index releases all caches and restarts that walk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Key naming the art a caller wants: a raw item index plus a product type. Loader lookups compare
/// these two values, while subscriber lists match BoxArt instances by reference.
/// </summary>
public sealed class BoxArt
{
    public BoxArt( int idx, E_ProductType tp )
    {
        index = idx;
        type = tp;
    }

    public int index
    {
        get;
        private set;
    }

    public E_ProductType type
    {
        get;
        private set;
    }
}

public sealed class BoxArtLoader : SingletonMonoBehaviourPersistent<BoxArtLoader>
{
    /// <summary>
    /// One downloaded or downloading box art: its URL, the ProductInfo it feeds, the texture once
    /// loaded and the BoxArt instances currently using it.
    /// </summary>
    private sealed class CachedBoxArt
    {
        public CachedBoxArt( int index, ProductInfo inf, string aurl )
        {
            rawItemIndex = index;
            info = inf;
            art = null;
            url = aurl;
            referencedObjects = new List<BoxArt>();
        }

        private CachedBoxArt()
        {
        }

        public int getIndex
        {
            get
            {
                return rawItemIndex;
            }
        }

        public ProductInfo getInfo
        {
            get
            {
                return info;
            }
        }

        public Texture2D artTexture
        {
            set
            {
                SetTexture( value );
            }
        }

        /// <summary>
        /// An entry is valid while at least one subscriber holds it; cache eviction removes only
        /// entries that are not valid.
        /// </summary>
        public bool isValid
        {
            get
            {
                return referencedObjects.Count > 0;
            }
        }

        public string address
        {
            get
            {
                return url;
            }
        }

        public int refCount
        {
            get
            {
                return referencedObjects.Count;
            }
        }

        public void AddSubscriber( BoxArt obj )
        {
            ContainersUtils.AddUnique( referencedObjects, obj );
            // While the download is still pending, art is null, so this writes null; SetTexture
            // publishes the real texture when it arrives.
            if( referencedObjects.Count > 0 && info.BoxArt == null )
            {
                info.BoxArt = art;
            }
        }

        /// <summary>
        /// Returns whether obj was listed. When the last subscriber leaves, the texture is detached
        /// from info but kept in art, so a later request can reuse it.
        /// </summary>
        public bool RemoveSubscriber( BoxArt obj )
        {
            bool res = referencedObjects.Remove( obj );
            if( referencedObjects.Count == 0 )
            {
                info.BoxArt = null;
            }
            return res;
        }

        public bool ConstainsSubscriber( BoxArt obj )
        {
            return referencedObjects.Contains( obj );
        }

        /// <summary>
        /// Leaves the entry unusable because info becomes null, so PermanentDestroy removes it from
        /// m_cache before calling this.
        /// </summary>
        public void DestroyItem()
        {
            info.BoxArt = null;
            info = null;

            // The field is cleared before DestroyImmediate so nothing reads a destroyed texture
            // through art; the true argument permits destroying assets.
            Texture2D tmp = art;
            art = null;
            Object.DestroyImmediate( tmp, true );
        }

        /// <summary>
        /// A null texture is ignored and any existing art is kept. The texture reaches info only if
        /// some BoxArt already subscribes; otherwise it waits in art for a later AddSubscriber.
        /// </summary>
        private void SetTexture( Texture2D tex )
        {
            if( tex != null )
            {
                art = tex;

                if( isValid )
                {
                    info.BoxArt = art;
                }
                else
                {
                    info.BoxArt = null;
                }
            }
        }

        private Texture2D art;
        private int rawItemIndex;
        private ProductInfo info;
        private List<BoxArt> referencedObjects;
        private string url;
    }

    private ProductIndexLoader pil
    {
        get
        {
            return ProductIndexLoader.Instance;
        }
    }

    /// <summary>
    /// Steps, in order: skip if the same index and type is already downloading; ignore unknown
    /// products; report built-in products at once; reuse a cached entry; otherwise start a download
    /// unless MaxDownloads are in flight, a limit that force overrides. Most dropped requests raise
    /// no event, so callers may need to ask again later.
    /// </summary>
    public void DownloadBoxArt( BoxArt obj, bool force = false )
    {
        if( obj == null )
        {
            return;
        }

        // While a download is pending, later requesters are not subscribed to it; only the BoxArt
        // that started the download is.
        if( m_downloadCache.Exists( ( CachedBoxArt item ) =>
              {
                  return item.getInfo.ProductType == obj.type
                  && item.getIndex == obj.index;
              } ) )
        {
            //already added to downloading to the cache, skipping
            return;
        }

        ProductInfo rawItem = pil.GetRawItem( obj.index, obj.type );
        if( rawItem == null )
        {
            return;
        }

        // No download is needed for these; the event carries index -1 and type None instead of the
        // product's own key.
        if( IsBuiltIn( rawItem ) == true )
        {
            OnBoxArtLoadedBuiltIn();
            return;
        }

        CachedBoxArt fIt = m_cache.Find( ( CachedBoxArt item ) =>
        {
            return item.getInfo.ProductType == obj.type
            && item.getIndex == obj.index;
        } );

        // A cached entry takes obj as a new subscriber and the event fires at once; a repeat
        // request from an already subscribed obj does nothing.
        if( fIt != null )
        {
            if( !fIt.ConstainsSubscriber( obj ) )
            {
                fIt.AddSubscriber( obj );
                OnBoxArtLoadedCached( fIt );
            }
            return;
        }

        // Example: with 3 entries pending, a fourth request returns here unless force is true.
        if( m_downloadCache.Count >= MaxDownloads && !force )
        {
            return;
        }

        // With no handler, the download is allowed; with several handlers, only the last handler's
        // result counts.
        if( CheckCanDownload == null || CheckCanDownload( rawItem.BoxArtSize.Uncompressed ) == true )
        {
            int ver = pil.dlcVersion;
            string url = DLC.GetProductBoxArtUrl( ver, rawItem );

            Debug.Log( "DLC路径" + url);

            // A zero or negative size marks the URL as wrong, so it is never requested until
            // ClearFailed or ReleaseCache clears that list.
            if( rawItem.BoxArtSize.Uncompressed <= 0000
               || rawItem.BoxArtSize.Compressed <= 0000 )
            {
                if( m_wrongArts.Contains( url ) == false )
                {
                    m_wrongArts.Add( url );
                }

                return;
            }

            if( m_wrongArts.Contains( url ) == true )
            {
                return;
            }

            // A URL that Update is pre-downloading is not requested twice; the caller gets no
            // event for this request.
            if( m_preCachedArts.Contains( url ) == true )
            {
                return;
            }

            DlcPackage downloader = new DlcPackage( url, ver, this.gameObject );
            downloader.AssetLoaded += this.OnBoxArtLoaded;

            // The entry is subscribed and queued before the coroutine starts, so the completion
            // callback can find it by URL.
            CachedBoxArt newItem = new CachedBoxArt( obj.index, rawItem, url );
            newItem.AddSubscriber( obj );
            m_downloadCache.Add( newItem );

            StartCoroutine( downloader._DownloadAssetBundle( assetName: rawItem.MainAssetName ) ) ;
        }
    }

    /// <summary>
    /// Only m_cache is searched, so a pending download keeps its subscriber. The entry stays cached
    /// with its texture after losing subscribers, until eviction or ReleaseCache.
    /// </summary>
    public void DeleteBoxArt( BoxArt obj )
    {
        if( obj == null )
        {
            return;
        }

        CachedBoxArt fIt = m_cache.Find( ( CachedBoxArt item ) =>
        {
            return item.getInfo.ProductType == obj.type
            && item.getIndex == obj.index;
        } );

        if( fIt == null )
        {
            return;
        }

        if( fIt.RemoveSubscriber( obj ) == true )
        {
            DeleteBoxArt( fIt, false );
        }
    }

    /// <summary>
    /// Raised with the product index and type when art becomes available; -1 and None for built-in
    /// products.
    /// </summary>
    public event System.Action<int, E_ProductType> BoxArtLoaded;
	public event System.Func<long, bool> CheckCanDownload;
    public event System.Action CacheReleased;
    public event System.Action CacheWillBeReleased;

    /// <summary>
    /// Count at which eviction starts. OnBoxArtLoaded adds entries without a limit, so m_cache can
    /// grow past this while every entry still has subscribers.
    /// </summary>
    private const int CacheSize = 16;

    /// <summary>
    /// Downloads already running are not stopped; their results find no pending entry and
    /// OnBoxArtLoaded destroys the texture they deliver.
    /// </summary>
    public void ReleaseCache()
    {
        if( m_cache == null )
        {
            return;
        }

        if( CacheWillBeReleased != null )
        {
            CacheWillBeReleased();
        }

        Interrupt();
        // Iterates backwards because each destroy removes the entry from m_cache.
        for( int i = m_cache.Count - 1; i >= 0; --i )
        {
            DeleteBoxArt( m_cache[i], final: true );
        }

        m_cache.Clear();
        m_wrongArts.Clear();

        if( CacheReleased != null )
        {
            CacheReleased();
        }
    }

    /// <summary>
    /// The coroutines keep running; their late results are discarded by OnBoxArtLoaded.
    /// </summary>
    public void Interrupt()
    {
        m_downloadCache.Clear();
    }

    public void ClearFailed()
    {
        m_wrongArts.Clear();
    }

    protected override void BaseAwake()
    {
        m_cache = new List<CachedBoxArt>( CacheSize );
        m_downloadCache = new List<CachedBoxArt>( MaxDownloads );
        m_wrongArts = new List<string>();
        m_preCachedArts = new List<string>();

        // pil must already exist here, since the handler is attached without a null check.
        pil.ProductIndexLoaded += OnPilLoaded;
    }

    protected override void BaseDestroy()
    {
        if( pil != null )
        {
            pil.ProductIndexLoaded -= OnPilLoaded;
        }

        ReleaseCache();
    }

    /// <summary>
    /// Starts at most one pre-download per frame. m_downloadedPreCachedIdxLast holds the index
    /// whose download started; while it runs, the two indexes match and nothing new starts, until
    /// OnBoxArtLoadedPreCached advances the index. Example: index 0 and last -1 start product 0 and
    /// set last to 0; after the callback the index becomes 1 and the next frame tries product 1.
    /// </summary>
    private void Update()
    {
        if( pil.isFullyLoaded == false )
        {
            return;
        }

        int cnt = pil.productInfo.Count;

        {
            if( cnt > 0 &&
               m_downloadedPreCachedIdx < cnt &&
               m_downloadedPreCachedIdxLast != m_downloadedPreCachedIdx &&
               DownloadBoxArtPreCached( pil.productInfo[m_downloadedPreCachedIdx] ) == true )
            {
                m_downloadedPreCachedIdxLast = m_downloadedPreCachedIdx;
                return;
            }
        }
    }

    /// <summary>
    /// Returns true only when a download started. Every skip advances m_downloadedPreCachedIdx
    /// here, so Update moves past one skipped product per frame.
    /// </summary>
    private bool DownloadBoxArtPreCached( ProductInfo inf )
    {
        if( inf == null )
        {
            m_downloadedPreCachedIdx++;
            return false;
        }

        if( IsBuiltIn( inf ) == true )
        {
            m_downloadedPreCachedIdx++;
            return false;
        }

        if( inf.Visible == false || string.IsNullOrEmpty( inf.ProductId ) == true )
        {
            if( pil.IsPartOfBundle( inf ) == false )
            {
                m_downloadedPreCachedIdx++;
                return false;
            }
        }

        if( pil.IsInCache( inf ) == true )
        {
            m_downloadedPreCachedIdx++;
            return false;
        }

        if( CheckCanDownload == null  || CheckCanDownload( inf.BoxArtSize.Uncompressed ) == true )
        {
            int ver = pil.dlcVersion;
            string url = DLC.GetProductBoxArtUrl( ver, inf );

            if( inf.BoxArtSize.Uncompressed <= 0000
               || inf.BoxArtSize.Compressed <= 0000 )
            {
                if( m_wrongArts.Contains( url ) == false )
                {
                    m_wrongArts.Add( url );
                }

                m_downloadedPreCachedIdx++;
                return false;
            }

            if( m_wrongArts.Contains( url ) == true )
            {
                m_downloadedPreCachedIdx++;
                return false;
            }

            if( m_downloadCache.Exists( ( item ) =>
               {
                   return item.address == url;
               } ) == true )
            {
                m_downloadedPreCachedIdx++;
                return false;
            }

            DlcPackage downloader = new DlcPackage( url, ver, this.gameObject );
            downloader.AssetLoaded += this.OnBoxArtLoadedPreCached;

            m_preCachedArts.Add( url );

            // The callback keeps no texture; it only records failures and advances the index.
            StartCoroutine( downloader._DownloadAssetBundle( assetName: inf.MainAssetName, useCache: false ) );

            return true;
        }
        else
        {
            // A refused download stops the walk entirely until ResetPreCachedArts resets the
            // index.
            m_downloadedPreCachedIdx = int.MaxValue;
        }

        return false;
    }

    private void ResetPreCachedArts()
    {
        m_preCachedArts.Clear();
        // Resetting the last index to -1 keeps index 0 from looking already started.
        m_downloadedPreCachedIdx = 0;
        m_downloadedPreCachedIdxLast = -1;
    }

    /// <summary>
    /// With final, item is destroyed. Otherwise item is ignored and, once m_cache holds CacheSize
    /// or more, unsubscribed entries are destroyed in list order until the count drops below
    /// CacheSize. Example: 17 entries, 3 unsubscribed: 2 are destroyed, leaving 15.
    /// </summary>
    private void DeleteBoxArt( CachedBoxArt item, bool final )
    {
        if( final )
        {
            PermanentDestroy( item );
        }
        else
        {
            if( m_cache.Count >= CacheSize )
            {
                List<CachedBoxArt> filteredCache = m_cache.FindAll( ( CachedBoxArt cached ) =>
                   {
                       return !cached.isValid;
                   } );

                for( int i = 0; m_cache.Count >= CacheSize && i < filteredCache.Count ; ++i )
                {
                    if( filteredCache[i] != null )
                    {
                        PermanentDestroy( filteredCache[i] );
                    }
                }
            }
        }
    }

    private void PermanentDestroy( CachedBoxArt item )
    {
        if( item != null )
        {
            m_cache.Remove( item );
            item.DestroyItem();
        }
    }

    /// <summary>
    /// Completion handler for subscriber downloads, matched to the pending entry by URL. A failed
    /// load drops that entry and marks the URL so it is not retried.
    /// </summary>
    private void OnBoxArtLoaded( GameObject parent, Object asset, string url, bool failed )
    {
        Texture2D loadedTex = asset as Texture2D;
        if( loadedTex == null && !failed)
        {
            //wrong url is wrong url, no reason to report it
            m_downloadCache.RemoveAll( ( CachedBoxArt item ) =>
            {
                return item.address == url;
            } );
            return;
        }

        CachedBoxArt fIt = null;
        if( failed )
        {
            fIt = m_downloadCache.Find( ( CachedBoxArt item ) =>
           {
               return item.address == url;
           } );

            m_downloadCache.Remove( fIt );

            if( m_wrongArts.Contains( url ) == false )
            {
                m_wrongArts.Add( url );
            }

            return;
        }

        if (loadedTex != null)
        {
            fIt = m_downloadCache.Find( ( CachedBoxArt item ) =>
                  {
                      return item.address == url;
                  } );
        }

        // No pending entry means Interrupt or ReleaseCache ran meanwhile, so the texture has no
        // owner and is destroyed.
        if( fIt == null )
        {
            Object.DestroyImmediate( loadedTex, true );
            return;
        }

        m_downloadCache.Remove( fIt );

        // This reaches info only while the entry has subscribers; joining m_cache lets later
        // requests reuse the texture.
        fIt.artTexture = loadedTex;

        ContainersUtils.AddUnique( m_cache, fIt );

        if( BoxArtLoaded != null )
        {
            BoxArtLoaded( fIt.getIndex, fIt.getInfo.ProductType );
        }
    }

    /// <summary>
    /// Advances the pre-cache index only if the URL is still listed. After ResetPreCachedArts a
    /// late callback therefore leaves the new walk untouched.
    /// </summary>
    private void OnBoxArtLoadedPreCached( GameObject parent, Object asset, string url, bool failed )
    {
        if( failed )
        {
            if( m_wrongArts.Contains( url ) == false )
            {
                m_wrongArts.Add( url );
            }
        }

        if( m_preCachedArts.Contains( url ) == true )
        {
            ++m_downloadedPreCachedIdx;
        }

        m_preCachedArts.Remove( url );
    }

    private void OnBoxArtLoadedCached( CachedBoxArt cached )
    {
        if( BoxArtLoaded != null )
        {
            BoxArtLoaded( cached.getIndex, cached.getInfo.ProductType );
        }
    }

    private void OnBoxArtLoadedBuiltIn()
    {
        if( BoxArtLoaded != null )
        {
            BoxArtLoaded( -1, E_ProductType.None );
        }
    }

    private bool IsBuiltIn( ProductInfo info )
    {
        if( TelrotroUtils.IsTutorialModel( info )	)
		{
			return true;
		}
		if( TelrotroUtils.IsBuiltInProduct( info ) )
		{
 			return true;
		}

        return false;
    }

    /// <summary>
    /// Only an index fetched from the network clears caches and restarts pre-caching.
    /// </summary>
    private void OnPilLoaded( bool fromNet )
    {
        if( !fromNet )
        {
            return;
        }

        ReleaseCache();
        ResetPreCachedArts();
    }

    /// <summary>
    /// Loaded entries, kept even with no subscribers until evicted or released.
    /// </summary>
    private List<CachedBoxArt> m_cache;
    /// <summary>
    /// Pending downloads; at most MaxDownloads unless a request is forced.
    /// </summary>
    private List<CachedBoxArt> m_downloadCache;
    /// <summary>
    /// URLs that failed or have invalid sizes; they are skipped by both download paths.
    /// </summary>
    private List<string> m_wrongArts;
    /// <summary>
    /// URLs currently being pre-downloaded by Update.
    /// </summary>
    private List<string> m_preCachedArts;
    private const int MaxDownloads = 3;
    private int m_downloadedPreCachedIdx = 0;
    private int m_downloadedPreCachedIdxLast = -1;
}

/*
 * Runs the game's data layer per test inside a private temporary folder, so saves, caches and
 * preferences never leak between tests. xUnit builds a new instance for each test, so the
 * constructor resets the engine, points persistence and cache at fresh folders and refreshes
 * cached GameSave values, while Dispose resets the engine again and deletes the folder. Most tests
 * start the product index download through LoadIndex, which pumps one engine frame so the download
 * completes before assertions read the loader.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;
using static TestScenes;

/// <summary>
/// The data layer: saves, options and language, texts, the product index from the stand-in
/// server, vouchers, DLC downloads, and the rules they rest on.
/// </summary>
public class DataTests : IDisposable
{
	private readonly string m_Root;

	public DataTests()
	{
		EngineHost.Reset();
		// A GUID in the folder name keeps each test's files apart, so a test never reads a save
		// written by another.
		m_Root = Path.Combine(Path.GetTempPath(), "DataTests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = Path.Combine(m_Root, "persistent");
		Application.temporaryCachePath = Path.Combine(m_Root, "cache");

		// GameSave keeps some values cached across tests; these setters refresh the caches.
		GameSave.IAPTransactions = new IAP.Transaction[0];
		GameSave.DLCVersion = 0;
		GameSave.TutorialProgress = Tutorial.E_Progress.End.ToString();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		// Recursive delete removes the whole tree, persistent and cache folders included.
		Directory.Delete(m_Root, true);
	}

	private static ProductIndexLoader LoadIndex()
	{
		ProductIndexLoader loader = ProductIndexLoader.Instance;
		// Download only starts the work; the single frame run next lets it finish before the
		// caller reads the loader.
		loader.Download();
		EngineHost.Run(1);
		return loader;
	}

	private static ProductInfo Find(ProductIndexLoader loader, string packageName)
	{
		// Returns the first item whose package name matches exactly, or null when none does.
		return loader.productInfo.Find(item => item.PackageName == packageName);
	}

	[Fact]
	public void SavedModelContinuesFromTheCurrentSlotAndDeletingKeepsItSelected()
	{
		GameSave.SaveModel("Hammer", 0, "first", 3);
		GameSave.SaveModel("Hammer", 1, "second", 4);
		GameSave.SaveModel("Hammer", 2, "third", 5);
		GameSave.SetCurrentModelSave("Hammer", 1);

		int buildNum = 0;
		Assert.Equal("second", GameSave.LoadModel("Hammer", ref buildNum));
		// The build number read back is 5, the one passed with the last save, not the 4 stored
		// with slot 1.
		Assert.Equal(5, buildNum);

		// Deleting an earlier slot shifts the later saves down; the selected save stays selected.
		GameSave.DeleteModel("Hammer", 0);

		int current, count;
		GameSave.GetModelSavesInfo("Hammer", out current, out count);
		Assert.Equal(2, count);
		// Three saves minus slot 0 leave count 2; the selected slot 1 shifts down to 0, and the
		// old slot 2 ("third") becomes slot 1.
		Assert.Equal(0, current);
		Assert.Equal("second", GameSave.LoadModel("Hammer", ref buildNum));
		Assert.Equal("third", GameSave.LoadModel("Hammer", 1, ref buildNum));
	}

	[Fact]
	public void OptionsArePersistedAndTheLanguageWithoutTextsFallsBackToEnglish()
	{
		GameObject first = new GameObject("Options", typeof(Options));
		Options options = first.GetComponent<Options>();
		options.EnableMusic = false;
		options.SelectedLanguage = GameLanguage.German;
		options.CameraSettings.SensitivityX = 0.8f;
		UnityEngine.Object.Destroy(first);
		// One frame lets the destroy take effect before a second Options component reads the
		// values back.
		EngineHost.Run(1);

		Options reloaded = new GameObject("Options", typeof(Options)).GetComponent<Options>();
		Assert.False(reloaded.EnableMusic);
		Assert.Equal(0.8f, reloaded.CameraSettings.SensitivityX);
		Assert.Equal(GameLanguage.German, reloaded.SelectedLanguage);

		TextDatabase.Language = reloaded.SelectedLanguage;
		// German was stored and reads back, yet the text database falls back to English, while the
		// system-language mapping still yields German.
		Assert.Equal(GameLanguage.English, TextDatabase.Language);
		Assert.Equal(GameLanguage.German, SystemLanguage.German.ToGameLanguage());
	}

	[Fact]
	public void ProductIndexComesFromTheServerAndOwnershipStaysBehindItsGates()
	{
		UseServer();
		bool? fromNet = null;
		ProductIndexLoader loader = ProductIndexLoader.Instance;
		loader.ProductIndexLoaded += net => fromNet = net;

		LoadIndex();

		Assert.True(loader.isFullyLoaded);
		Assert.True(fromNet);
		// The server's index gives 11 products and 11 DLC entries at DLC version 1.
		Assert.Equal(11, loader.productInfo.Count);
		Assert.Equal(11, loader.productDlcs.Count);
		Assert.Equal(1, loader.dlcVersion);

		ProductInfo tutorial = Find(loader, "DodgeViper_prefab");
		ProductInfo car = Find(loader, "Formule1");
		Assert.Equal(E_Difficulty.Medium, ((ModelInfo)car).Difficulty);
		Assert.True(loader.IsFree(tutorial));
		Assert.True(loader.IsInCache(tutorial));
		Assert.False(loader.IsFree(car));
		Assert.False(loader.IsPurchased(car));
		Assert.False(loader.IsInCache(car));

		// What a purchase writes: the store's transaction, or the key under the package name.
		GameSave.IAPTransactions = new[] { new IAP.Transaction { TransactionId = "t1", ProductIds = new[] { "formule1" } } };
		// The transaction's product id is lower-case "formule1", yet it counts as a purchase of
		// the package "Formule1".
		Assert.True(loader.IsPurchased(car));
		GameSave.IAPTransactions = new IAP.Transaction[0];
		PlayerPrefs.SetInt("Betlem", 1);
		Assert.True(loader.IsPurchased(Find(loader, "Betlem")));
	}

	[Fact]
	public void TheNextStartKeepsTheStoredProductIndexVersion()
	{
		// Each call starts on a fresh copy of the game's statics, so the value read by the second
		// call can only come from what the first call wrote to disk.
		StartOnThisSave(gameSave => gameSave.GetProperty("ProductIndexVersion").SetValue(null, 1L));
		object version = null;
		StartOnThisSave(gameSave => version = gameSave.GetProperty("ProductIndexVersion").GetValue(null));

		// Kept, the server's index of the same version is not fetched again.
		Assert.Equal(1L, version);
	}

	/// <summary>
	/// A start of the game: the engine and the game loaded afresh, on this test's save.
	/// </summary>
	private static void StartOnThisSave(Action<Type> withGameSave)
	{
		// A collectible context, so Unload at the end can release both assemblies once the
		// callback returns.
		AssemblyLoadContext start = new AssemblyLoadContext("start", true);
		Assembly engine = start.LoadFromAssemblyPath(typeof(Application).Assembly.Location);
		// The engine copy in this context has its own Application type, distinct from the test's,
		// so its data path is set by reflection to the test's folder.
		engine.GetType("UnityEngine.Application").GetProperty("persistentDataPath").SetValue(null, Application.persistentDataPath);
		// The game assembly's reference to the engine resolves to the copy already loaded into
		// this context, so GameSave reads the path set just above; the callback only receives the
		// Type and must use reflection.
		withGameSave(start.LoadFromAssemblyPath(typeof(GameSave).Assembly.Location).GetType("GameSave"));
		start.Unload();
	}

	[Fact]
	public void ThreeExpertCompletionsWinTheVoucherModelAsAFreeGift()
	{
		UseServer();
		ProductIndexLoader loader = LoadIndex();
		ProductInfo excavator = Find(loader, "Excavator");
		Assert.False(loader.IsFree(excavator));

		VoucherManager vouchers = VoucherManager.Instance;
		Assert.True(vouchers.UpdateVouchers("Hammer"));
		// A package already counted returns false, so the second "Hammer" adds nothing; three
		// distinct packages complete the voucher.
		Assert.False(vouchers.UpdateVouchers("Hammer"));
		Assert.True(vouchers.UpdateVouchers("Betlem"));
		Assert.True(vouchers.UpdateVouchers("DodgeViper_prefab"));

		Assert.True(loader.IsGift(excavator));
		Assert.True(loader.IsFree(excavator));
		// A gift is free but not purchased, and the gift popup is flagged for the Excavator.
		Assert.False(loader.IsPurchased(excavator));
		Assert.True(PersistentInfo.Instance.openGiftPopup);
		Assert.Equal("Excavator", PersistentInfo.Instance.giftedProduct);
	}

	[Fact]
	public void DownloadingAProductFetchesItsPackageFromTheServerIntoTheCache()
	{
		UseServer();
		ProductIndexLoader loader = LoadIndex();
		ProductDlc hammer = loader.productDlcs.Find(dlc => dlc.packageName == "Hammer");

		// A bundle downloads each of its items.
		DlcManager.Instance.DownloadProduct("bargain_Kids01");
		// Ten frames give the bundle's item downloads time to finish; no download is left active
		// afterwards.
		EngineHost.Run(10);

		Assert.False(DlcManager.Instance.HasActiveDownloads);
		Assert.True(hammer.dlcPackage.isCached);
		Assert.True(loader.IsInCache(Find(loader, "Betlem")));
		Assert.True(loader.IsInCache(Find(loader, "bargain_Kids01")));
		// The bundle caches its own items, Hammer and Betlem, but not the Excavator, which it does
		// not contain.
		Assert.False(loader.IsInCache(Find(loader, "Excavator")));
		Assert.Equal(1, GameSave.GetProductCachedVersion("Hammer"));
		Assert.False(hammer.IsNew(true));
		Assert.True(hammer.IsNew(false));
	}

	[Fact]
	public void TextsAreLookedUpByIdAndAMissingIdShowsItself()
	{
		TextDatabase.Language = GameLanguage.English;

		Assert.Equal("Hammer", TextDatabase.Localize[90002]);
		// A missing id is shown as the language code and the id between question marks.
		Assert.Equal("?en?12345678?", TextDatabase.Localize[12345678]);
		// 3.5 days prints as "3 days", dropping the half day.
		Assert.Equal("3 days", TimeSpan.FromDays(3.5).ToAdaptiveString(GeoRegion.Europe));
	}

	[Fact]
	public void SettingsFilesKeepTheirValuesOnDisk()
	{
		UserSettings settings = UserSettings.Load("Player One");
		settings.SetFloat("volume", 0.25f);
		settings.SetString("json", "{\"a\":[1,2]}");
		settings.Save();

		Assert.True(UserSettings.Exists("Player One"));
		UserSettings reloaded = UserSettings.Load("Player One");
		Assert.Equal(0.25f, reloaded.GetFloat("volume", 0f));
		Assert.Equal("{\"a\":[1,2]}", reloaded.GetString("json", null));
		Assert.False(reloaded.HasKey("missing"));
	}

	[Fact]
	public void EncryptedPreferencesReadBackOnlyThroughTheSameKey()
	{
		string encrypted = CryptoUtils.ToBase64("CurrentModel", "device-a");

		Assert.Equal(encrypted, CryptoUtils.ToBase64("CurrentModel", "device-a"));
		Assert.Equal("CurrentModel", CryptoUtils.FromBase64(encrypted, "device-a"));
		// A different key does not give back the plain text.
		Assert.NotEqual("CurrentModel", CryptoUtils.FromBase64(encrypted, "device-b"));
		Assert.Equal(string.Empty, CryptoUtils.FromBase64(string.Empty, "device-a"));
	}

	[Fact]
	public void GameSettingsFromTheServerRaiseChanged()
	{
		UseServer();
		int changes = 0;
		Action onChanged = () => changes++;
		GameSettings.Changed += onChanged;
		try
		{
			GameSettings.Load();
			EngineHost.Run(1);
		}
		finally
		{
			// The event is static, so the handler is removed even when loading throws, keeping it
			// from counting changes in later tests.
			GameSettings.Changed -= onChanged;
		}

		// One server load raises Changed exactly once.
		Assert.Equal(1, changes);
		Assert.True(GameSettings.IsSynchronized);
		Assert.Equal(180.0f, GameSettings.Generic.NextInterstitialAdDelaySeconds);
	}


	[Fact]
	public void WithoutAServerTheKeptIndexServesAndTheLoadIsNotFromTheNet()
	{
		UseServer();
		// The first load, with a server, keeps the index; destroying the loader and running a
		// frame lets the next Instance start over.
		UnityEngine.Object.Destroy(LoadIndex().gameObject);
		EngineHost.Run(1);
		// With no server URL the version URL is null and the kept index must serve the load.
		SetServerUrl(string.Empty);

		bool? fromNet = null;
		ProductIndexLoader loader = ProductIndexLoader.Instance;
		loader.ProductIndexLoaded += net => fromNet = net;
		LoadIndex();

		Assert.True(loader.isFullyLoaded);
		Assert.False(fromNet);
		Assert.Equal(11, loader.productInfo.Count);
		Assert.Null(DLC.GetProductIndexVersionUrl());
	}

	[Fact]
	public void TheKeptIndexReadsBackWithEnumNamesAndWithoutBoxArt()
	{
		UseServer();
		ProductIndexLoader loader = LoadIndex();
		// Box art is attached only to the loader's item, to show it is not written with the kept
		// index.
		Find(loader, "Hammer").BoxArt = new Texture2D(2, 2);

		ProductIndex kept = new ProductIndex();
		GameSave.SaveProductIndex(ReadIndex(loader));
		Assert.True(GameSave.LoadProductIndex(kept));

		ModelInfo hammer = kept.modelInfo.Find(item => item.PackageName == "Hammer");
		Assert.Equal(E_Difficulty.Medium, hammer.Difficulty);
		Assert.Null(hammer.BoxArt);
		Assert.Equal(E_ProductType.Model, kept.bargainInfo[0].BargainItemInfo[0].ItemType);
		// Saving dropped the box art from the kept copy only; the loader's item still holds its
		// texture.
		Assert.NotNull(Find(loader, "Hammer").BoxArt);
	}

	private static ProductIndex ReadIndex(ProductIndexLoader loader)
	{
		ProductIndex index = new ProductIndex();
		// Raw items come back as the base type and are cast to the concrete lists ProductIndex
		// holds.
		index.modelInfo.AddRange(Array.ConvertAll(loader.GetRawItems(E_ProductType.Model), item => (ModelInfo)item));
		index.bargainInfo.AddRange(Array.ConvertAll(loader.GetRawItems(E_ProductType.Bargain), item => (BargainInfo)item));
		return index;
	}

	[Fact]
	public void FiltersKeepVisibleProductsOfTheKindAndCategory()
	{
		UseServer();
		ProductIndexLoader loader = LoadIndex();

		loader.FilterItems("All", E_ProductType.Model, false);
		// The "All" model filter keeps 7 visible products, and the categories come back in the
		// asserted order.
		Assert.Equal(7, loader.GetFilteredCount(E_ProductType.None));
		Assert.Equal(new[] { "Cars", "Machines", "Buildings", "Aircraft" }, loader.GetAvailableItemsCategories(E_ProductType.Model, false).ToArray());

		loader.FilterItems("Machines", E_ProductType.Model, false);
		Assert.Equal(new[] { "AlternateRotation", "Hammer", "Excavator" }, Array.ConvertAll(loader.GetFilteredItems(E_ProductType.None), item => item.PackageName));

		loader.FilterItems("All", E_ProductType.None, true);
		// The boolean filter changes which products are kept across all types, including a paint
		// set; the asserted order is the loader's order.
		Assert.Equal(new[] { "DodgeViper_prefab", "AlternateRotation", "Hammer", "paintSet_Classic" }, Array.ConvertAll(loader.GetFilteredItems(E_ProductType.None), item => item.PackageName));
	}

	[Fact]
	public void AFailedDownloadReportsItAndCachesNothing()
	{
		UseServer();
		DlcPackage package = new DlcPackage(DLC.GetProductUrl(1, new ModelInfo { PackageName = "NoSuchModel" }), 1, null);
		bool? failed = null;
		package.AssetLoaded += (parent, asset, url, fail) => failed = fail;

		Coroutines.Start(package._DownloadAssetBundle());
		EngineHost.Run(1);

		// The unknown package fails with HostNotResovled, raises AssetLoaded with the fail flag
		// set and caches nothing.
		Assert.True(failed);
		Assert.False(package.isCached);
		Assert.Equal(E_Error.HostNotResovled, package.downloadError);
	}

	[Fact]
	public void BoxArtOfTheServerArrivesAsATexture()
	{
		UseServer();
		ProductIndexLoader loader = LoadIndex();
		BoxArt art = new BoxArt(loader.GetRawIndex(Find(loader, "Hammer")), E_ProductType.Model);
		// The -2 start value cannot be a valid index, so the assertion fails if BoxArtLoaded never
		// fires.
		int loadedIndex = -2;
		BoxArtLoader.Instance.BoxArtLoaded += (index, type) => loadedIndex = index;

		BoxArtLoader.Instance.DownloadBoxArt(art, true);
		EngineHost.Run(2);

		Assert.Equal(art.index, loadedIndex);
		Texture2D boxArt = Find(loader, "Hammer").BoxArt;
		Assert.NotNull(boxArt);
		// The server's box art arrives as a texture 8 pixels wide.
		Assert.Equal(8, boxArt.width);
	}

	[Fact]
	public void AContestIsAnnouncedOnceWhenItStarts()
	{
		GameSettings.Generic.ContestStart = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
		// A window from a day before to a day after now, in UTC, makes the contest active during
		// Check.
		GameSettings.Generic.ContestEnd = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
		int started = 0;
		Action onStarted = () => started++;
		Contest.Instance.ContestStarted += onStarted;
		try
		{
			Assert.True(Contest.Instance.Check());
			// A second Check in the same window still reports the contest but does not raise
			// ContestStarted again.
			Assert.True(Contest.Instance.Check());
		}
		finally
		{
			Contest.Instance.ContestStarted -= onStarted;
			GameSettings.Generic.ContestStart = string.Empty;
			// Clearing the dates in finally keeps the static contest settings from reaching later
			// tests; with them cleared, IsActiveNow is false.
			GameSettings.Generic.ContestEnd = string.Empty;
		}

		Assert.Equal(1, started);
		Assert.False(Contest.Instance.IsActiveNow);
	}
}

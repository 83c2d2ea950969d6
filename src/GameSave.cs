/*
 * Persists settings and progress for the game in a key-value store reached through the PlayerPrefs
 * property. It also keeps per-model save slots, slot thumbnails, photos and achievement data in
 * DictionaryFile objects and in image files under Application.persistentDataPath. Most setters
 * write one key and then call Write to flush it. IAPReceipt, IAPTransactions, LastDlcCheckTime,
 * CompletedExperdModels and UnlockedModels leave flushing to a later Write. The static constructor
 * runs a one-time migration before any member is first used. Model load, save and delete all read
 * and update a per-model index of "current" and "last" slot numbers, and they treat the tutorial's
 * save slot specially.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.IO;
using System.Linq;
using System;
using Extensions;

public static class GameSave
{	
	/// <summary>
	/// Static field initializers run before the static constructor body, so this store already
	/// exists when the migration reads and writes through it.
	/// </summary>
	private static PlayerPrefsCrypto m_PlayerPrefsCrypto = new PlayerPrefsCrypto();

	/// <summary>
	/// Migrate only has a step for version 1. A persisted version of 2 or higher reaching Migrate
	/// would have its Version key raised with no data converted.
	/// </summary>
	private const int VERSION = 2;

	static GameSave()
	{
		// A save without "Version" counts as version 1, so Migrate runs once on it and the version
		// it writes keeps it from running again.
		int persistedVersion = PlayerPrefs.GetInt("Version", 1);
		
		// Only older saves are converted. A save written by a newer VERSION is read as it is.
		if (persistedVersion < VERSION)
		{
			// Version is written only when Migrate returns true. Otherwise the next start runs the
			// migration again.
			if (Migrate(persistedVersion, VERSION))
			{
				PlayerPrefs.SetInt("Version", VERSION);
				PlayerPrefs.Save();
			}
		}
		else if (persistedVersion > VERSION)
		{
			// Nothing to do
		}
	}

	/// <summary>
	/// Inside this class the name PlayerPrefs binds to this property, not to
	/// UnityEngine.PlayerPrefs. Every PlayerPrefs call below therefore goes through the crypto
	/// wrapper.
	/// </summary>
	private static PlayerPrefsCrypto PlayerPrefs { get { return m_PlayerPrefsCrypto; } }


	/// <summary>
	/// Null means "not read yet". The getter fills it from the stored JSON, and the IAPTransactions
	/// setter replaces it.
	/// </summary>
	private static IAP.Transaction[] m_IAPs = null;
	public static IAP.Transaction[] IAPs {
		get {
			if (m_IAPs == null) m_IAPs = IAPTransactions;
			return m_IAPs;
		}
		private set {
			m_IAPs = value;
		}
	}

	/// <summary>
	/// Any value of 0 or less counts as unread. A stored DLCVersion of 0 is therefore fetched from
	/// the store on every access.
	/// </summary>
	private static int m_dlcVersion = -1;
	public static int dlcVersion {
		get {
			// The DLCVersion setter assigns m_dlcVersion directly, so this cache stays in step
			// after writes.
			if (m_dlcVersion <= 0) m_dlcVersion = DLCVersion;
			return m_dlcVersion;
		}
		private set {
			m_dlcVersion = value;
		}
	}

	/// <summary>
	/// Filled on first read from LastOfferNotification, whose setter also updates this field.
	/// </summary>
	private static string m_LastOffer = null;
	public static string LastOffer {
		get {
			if (m_LastOffer == null) m_LastOffer = LastOfferNotification;
			return m_LastOffer;
		}
		private set {
			m_LastOffer = value;
		}
	}
 
	/// <summary>
	/// Booleans are stored as 0/1 ints. Any nonzero stored value reads as true, and an absent key
	/// reads as the default given here.
	/// </summary>
	public static bool SoundEnabled
	{
		get { return PlayerPrefs.GetInt("SoundEnabled", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0); Write(); }
	}

	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("MusicEnabled", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0); Write(); }
	}

	public static float VolumeSound
	{
		// Returns -1.0 while no volume has been stored, so callers can tell an unset volume from
		// any stored value.
		get { return PlayerPrefs.GetFloat("VolumeSound", -1.0f); }
		set { PlayerPrefs.SetFloat("VolumeSound", value); Write(); }
	}

	public static float VolumeMusic
	{
		get { return PlayerPrefs.GetFloat("VolumeMusic", -1.0f); }
		set { PlayerPrefs.SetFloat("VolumeMusic", value); Write(); }
	}

	public static bool InvertAxisX
	{
		get { return PlayerPrefs.GetInt("InvertAxisX", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("InvertAxisX", value ? 1 : 0); Write(); }
	}

	public static bool InvertAxisY
	{
		// The Y axis defaults to inverted (1), while InvertAxisX defaults to 0.
		get { return PlayerPrefs.GetInt("InvertAxisY", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("InvertAxisY", value ? 1 : 0); Write(); }
	}

	public static float SensitivityX
	{
		get { return PlayerPrefs.GetFloat("SensitivityX", -1f); }
		set { PlayerPrefs.SetFloat("SensitivityX", value); Write(); }
	}

	public static float SensitivityY
	{
		get { return PlayerPrefs.GetFloat("SensitivityY", -1f); }
		set { PlayerPrefs.SetFloat("SensitivityY", value); Write(); }
	}

	public static bool ShowWhiteGhosts
	{
		get { return PlayerPrefs.GetInt("ShowWhiteGhosts", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("ShowWhiteGhosts", value ? 1 : 0); Write(); }
	}

	public static bool ShowRedGhosts
	{
		get { return PlayerPrefs.GetInt("ShowRedGhosts", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("ShowRedGhosts", value ? 1 : 0); Write(); }
	}
	
	public static float TimeSinceFirstRun
	{
		get { return PlayerPrefs.GetFloat("TimeSinceFirstRun", 0.0f); }
		set { PlayerPrefs.SetFloat("TimeSinceFirstRun", value); Write(); }
	}

	public static string NextAdTime
	{
		get { return PlayerPrefs.GetString("NextAdTime", string.Empty); }
		set { PlayerPrefs.SetString("NextAdTime", value); Write(); }
	}

	public static long ProductIndexVersion { 
		// The long is kept as a string and parsed here, so non-numeric text makes long.Parse
		// throw. Migrate turns the version-1 JSON form of this key into plain digits.
		get { return long.Parse(PlayerPrefs.GetString("ProductIndexVersion", "0")); }
		set { PlayerPrefs.SetString("ProductIndexVersion", value.ToString()); Write(); } 
	}

	public static int DLCVersion { 
		// The getter is private, so outside code reads the cached dlcVersion instead. The
		// assignment inside SetInt also refreshes that cache.
		private get { return PlayerPrefs.GetInt("DLCVersion", 0); }
		set { PlayerPrefs.SetInt("DLCVersion", m_dlcVersion = value); Write(); } 
	}

	public static long LastDlcCheckTime {
		get { 
			// The 64-bit value is split across two 32-bit int keys.
			int hi = PlayerPrefs.GetInt("LastDlcCheckTimeHI", 0), 
				lo = PlayerPrefs.GetInt("LastDlcCheckTimeLO", 0);
			// Casting lo to uint stops sign extension. Example: hi 0 and lo -1 give 4294967295,
			// not -1.
			return ((long)hi << 32) + (uint)lo;
		} 
		set {
			// Example: 0x100000005 stores hi 1 and lo 5. Casting to int keeps only the low 32 bits
			// for lo.
			int hi = (int)((ulong)value >> 32), 
				lo = (int)value;
			// No Write follows here, so flushing is left to the next call to Write.
			PlayerPrefs.SetInt("LastDlcCheckTimeHI", hi); 
			PlayerPrefs.SetInt("LastDlcCheckTimeLO", lo); 
		} 
	}

	public static string CurrentModel { 
		// With no stored model, the default is the Tutorial's startModel, or an empty string when
		// no Tutorial instance exists.
		get { return PlayerPrefs.GetString("CurrentModel", SingletonMonoBehaviourPersistent<Tutorial>.Instance == null ? String.Empty : SingletonMonoBehaviourPersistent<Tutorial>.Instance.startModel); } 
		set { PlayerPrefs.SetString("CurrentModel", value); Write(); } 
	}

	public static bool AnyModelWasBuiltEver
	{
		get { return PlayerPrefs.GetInt("AnyModelWasBuiltEver", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("AnyModelWasBuiltEver", value ? 1 : 0); Write(); }
	}
	
	public static bool AutomaticLogInDisabled
    {
		get { return PlayerPrefs.GetInt("AutomaticLogInDisabled", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("AutomaticLogInDisabled", value ? 1 : 0); Write(); }
	}

	public static string TutorialProgress {
		// The default is the name of the enum member Start, so callers compare against enum names.
		get { return PlayerPrefs.GetString("TutorialProgress", Tutorial.E_Progress.Start.ToString()); }
		set { PlayerPrefs.SetString("TutorialProgress", value); Write(); }
	}

	public static int Language { 
		get { return PlayerPrefs.GetInt("OptionsLanguage", 0); } 
		set { PlayerPrefs.SetInt("OptionsLanguage", value); Write(); } 
	}

	public static int AmazonVersion { 
		get { return PlayerPrefs.GetInt("AmazonVersion", 8); }
		set { PlayerPrefs.SetInt("AmazonVersion", value); Write(); }
	}

	public static IAPReceipt IAPReceipt {
		// An absent key maps "{}" to an IAPReceipt built by its constructor, which has an empty
		// Purchases array and an empty Signature.
		get { return JsonMapper.ToObject<IAPReceipt>(PlayerPrefs.GetString("IAPReceipt", "{}")); }
		set { 
			// Null is stored as "{}", so the getter never has to deal with a null string.
			PlayerPrefs.SetString("IAPReceipt", value == null ? "{}" : JsonMapper.ToJson(value)); 
		}
	}

	public static IAP.Transaction[] IAPTransactions {
		// Readers outside this class go through the cached IAPs property.
		private get { return JsonMapper.ToObject<IAP.Transaction[]>(PlayerPrefs.GetString("IAPTransactions", "[]")); }
		set { 
			// "IAPs = value" refreshes the cache and yields the same array for serialization. No
			// Write is called.
			PlayerPrefs.SetString("IAPTransactions", value == null ? "[]" : JsonMapper.ToJson(IAPs = value));  
		}
	}
	
	public static bool ShopBubbleShown
	{
		get { return PlayerPrefs.GetInt("ShopBubbleShown", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("ShopBubbleShown", value ? 1 : 0); Write(); }
	}

	public static int ItemsPerPageShop { 
		get { return PlayerPrefs.GetInt("ItemsPerPageShop", 2); } 
		set { PlayerPrefs.SetInt("ItemsPerPageShop", value); Write(); } 
	}

	public static int ItemsPerPageCollection { 
		get { return PlayerPrefs.GetInt("ItemsPerPageCollection", 2); } 
		set { PlayerPrefs.SetInt("ItemsPerPageCollection", value); Write(); } 
	}

	public static bool InspirationBubbleShown
	{
		get { return PlayerPrefs.GetInt("InspirationBubbleShown", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("InspirationBubbleShown", value ? 1 : 0); Write(); }
	}

	public static bool StickerColorBubbleShown
	{
		get { return PlayerPrefs.GetInt("StickerColorBubbleShown", 0) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("StickerColorBubbleShown", value ? 1 : 0); Write(); }
	}
	
	public static int NewsInSocialClub
	{
		get { return PlayerPrefs.GetInt("NewsInSocialClub", 0); }
		set { PlayerPrefs.SetInt("NewsInSocialClub", value); Write(); }
	}

	public static DateTime ContestNotifiedEndDateTime
	{
		get 
		{
			// When no value is stored, or TryParse fails, the result is a UTC DateTime. A failed
			// parse leaves dt at DateTime.MinValue.
			string datetrime = PlayerPrefs.GetString("ContestNotifiedEndDateTime", "2014-01-01 12:00:00");
			DateTime dt;
			DateTime.TryParse (datetrime, out dt);
			// The text is stored already in UTC, so the kind is only marked as Utc, with no
			// conversion.
			return DateTime.SpecifyKind (dt, DateTimeKind.Utc); 
		}
		set 
		{
			// ToUniversalTime treats an Unspecified value as local time. Callers should pass Utc
			// or Local values.
			PlayerPrefs.SetString("ContestNotifiedEndDateTime", value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
			Write();
		}
	}
	
	public static DateTime ContestNotifiedStartDateTime
	{
		get 
		{
			string datetrime = PlayerPrefs.GetString("ContestNotifiedStartDateTime", "2014-01-01 12:00:00");
			DateTime dt;
			DateTime.TryParse (datetrime, out dt);
			return DateTime.SpecifyKind (dt, DateTimeKind.Utc);
		}
		set 
		{
			PlayerPrefs.SetString("ContestNotifiedStartDateTime", value.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
			Write();
		}
	}

	public static string LastOfferNotification { 
		// Default offer name when nothing has been stored. The setter's assignment also updates
		// the LastOffer cache.
		private get { return PlayerPrefs.GetString("LastOfferNotification", "mrdPackage"); } 
		set { PlayerPrefs.SetString("LastOfferNotification", m_LastOffer = value); Write(); } 
	}
	
	public static void Write()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Example: a file with last = 2 and current = 1 gives current 1 and count 3. A model with no
	/// saves gives count 0, because "last" defaults to -1.
	/// </summary>
	public static void GetModelSavesInfo(string modelName, out int current, out int count)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".saves"));
		modelFile.Load();
		current = modelFile.GetInt("current", 0);
		count = modelFile.GetInt("last", -1)+1;
	}

	public static void SetCurrentModelSave(string modelName, int slot)
	{
		/*
		 * if slot is -1 no model was loaded but new model is being created
		 * slot is incremented if save ends, so saving may occur to slot -1
		 * therefore do nothing
		 */
		if(slot == -1) return;
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".saves"));
		modelFile.Load();
		// "last" only ever grows here, so selecting an older slot never shrinks the slot count.
		var last = modelFile.GetInt("last", -1);
		modelFile.SetInt("current", slot);
		modelFile.SetInt("last", Mathf.Max(last, slot));
		modelFile.Save();
	}

	public static string LoadModel(string modelName, ref int buildNum)
	{
		// Slot -1 means "use the stored current slot".
		return LoadModel(modelName, -1, ref buildNum);
	}

	public static string LoadModel(string modelName, int slot, ref int buildNum)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".saves"));
		modelFile.Load();

		// During the tutorial, the Tutorial's saveSlot overrides both the requested slot and the
		// stored current slot.
		if(slot == -1) slot = modelFile.GetInt("current", 0);
		// Requires a Tutorial instance, since its finished flag is read without a null check.
		if(!SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished) slot = SingletonMonoBehaviourPersistent<Tutorial>.Instance.saveSlot;

		// There is one buildNum per model file, not per slot. It reflects the most recent
		// SaveModel of any slot.
		buildNum = modelFile.GetInt("buildNum", 0);
		// An empty slot comes back as an empty string.
		return modelFile.GetString(ConstructModelSlotKey(slot), string.Empty);
	}

	public static void SaveModel(string modelName, string modelData, int buildNum)
	{
		SaveModel(modelName, -1, modelData, buildNum);
	}

	public static void SaveModel(string modelName, int slot, string modelData, int buildNum)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".saves"));
		modelFile.Load();

		// Max with 0 turns a stored current of -1 into slot 0.
		if(slot == -1) slot = Mathf.Max(modelFile.GetInt("current", 0), 0);
		var last = modelFile.GetInt("last", 0);

		if(!SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished) slot = SingletonMonoBehaviourPersistent<Tutorial>.Instance.saveSlot;

		modelFile.SetString(ConstructModelSlotKey(slot), modelData);
		modelFile.SetInt("current", slot);
		// Tutorial saves leave "last" unchanged, so they do not add to the slot count.
		if(SingletonMonoBehaviourPersistent<Tutorial>.Instance.finished) modelFile.SetInt("last", Mathf.Max(last, slot));
		modelFile.SetInt("buildNum", buildNum);
		modelFile.Save();
	}

	public static void SetFirstSaveModelSlot()
	{
		// Resets the start model's current slot to 0 and leaves slot data and "last" as they are.
		var modelFile = new DictionaryFile(ConstructModelFilePath(SingletonMonoBehaviourPersistent<Tutorial>.Instance.startModel, ".saves"));
		modelFile.Load();
		modelFile.SetInt("current", 0);
		modelFile.Save ();
	}

	public static void DeleteModel(string modelName) 
	{
		// Slot -1 deletes the current slot.
		DeleteModel(modelName, -1);
	}

	/**
	 * when a saved model is deleted, all subsequent saves are shifted up to the deleted slot
	 */
	public static void DeleteModel(string modelName, int slot)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".saves"));
		modelFile.Load();
		if(slot == -1) {
			slot = modelFile.GetInt("current", 0);
			// A current slot of -1 means nothing is loaded, so nothing is deleted.
			if(slot == -1) return;
		}
		var last = modelFile.GetInt("last", 0);
		var current = modelFile.GetInt("current", 0);

		// The slot's data and thumbnail are removed before the shift, so a slot with no successors
		// ends up empty.
		modelFile.DeleteKey(ConstructModelSlotKey(slot));
		DeleteModelThumb(modelName, slot);

		// The tutorial's save slot is removed in place. "last" and "current" keep their values for
		// it.
		if(slot != SingletonMonoBehaviourPersistent<Tutorial>.Instance.saveSlot) { //never shift the first model
			var deleted = slot;
			// Example: last = 3 and slot 1 deleted. save_2 moves to save_1, save_3 moves to
			// save_2, and save_3 is then removed. "last" becomes 2, and a current of 2 becomes 1.
			for (; slot < last ; slot++) {
				string data = modelFile.GetString(ConstructModelSlotKey(slot+1), string.Empty);
				modelFile.SetString(ConstructModelSlotKey(slot), data);
				// Each thumbnail is renamed in the same step as its slot data, so slot keys and
				// PNG names stay aligned.
				RenameModelThumb(modelName, slot+1, slot);
			}
			modelFile.DeleteKey(ConstructModelSlotKey(last));
			// Only a current slot at or after the deleted one moves down, and it stops at -1.
			if(deleted <= current) {
				modelFile.SetInt("current", Mathf.Max(current - 1, -1));
			}
			modelFile.SetInt("last", Mathf.Max(last - 1, -1));
		}
		modelFile.Save();
	}

	public static Texture2D LoadModelThumb(string modelName, int slot)
	{
		string path = ConstructModelThumbFilePath(modelName, slot);
		if (!File.Exists(path))
		{
			return null;
		}

		byte[] bytes = File.ReadAllBytes(path);
		// LoadImage resizes the texture to the decoded image, so the 4x4 size is only a
		// placeholder.
		Texture2D result = new Texture2D(4, 4, TextureFormat.RGB24, false);
		result.LoadImage(bytes);
		result.filterMode = FilterMode.Point;
		result.name = String.Format("save_{0}", slot);
		return result;
	}

	public static void SaveModelThumb(string modelName, int slot, byte[] bytes)
	{
		string path = ConstructModelThumbFilePath(modelName, slot);
		// Creates the model's Saves folder on first use, so File.WriteAllBytes does not fail on a
		// missing directory.
		string dir = Path.GetDirectoryName(path);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllBytes(path, bytes);
	}

	private static void RenameModelThumb(string modelName, int sourceSlot, int targetSlot)
	{
		string sourcePath = ConstructModelThumbFilePath(modelName, sourceSlot);
		string targetPath = ConstructModelThumbFilePath(modelName, targetSlot);
		string dir = Path.GetDirectoryName(sourcePath);
		
		if (!Directory.Exists(dir))
		{
			return;
		}
		// Any existing target is removed first, because File.Move throws when the destination
		// exists. A missing source then leaves the target slot with no thumbnail.
		if(File.Exists (targetPath)) File.Delete (targetPath);
		if(!File.Exists (sourcePath)) return;
		File.Move(sourcePath, targetPath);
	}

	private static void DeleteModelThumb(string modelName, int slot)
	{
		string sourcePath = ConstructModelThumbFilePath(modelName, slot);
		string dir = Path.GetDirectoryName(sourcePath);
		
		if (!Directory.Exists(dir))
		{
			return;
		}
		if(!File.Exists (sourcePath)) return;
		File.Delete (sourcePath);
	}

	/// <summary>
	/// Keys save_0, save_1 and so on. The thumbnail PNGs use the same numbering.
	/// </summary>
	private static string ConstructModelSlotKey(int slot) {
		return String.Format("save_{0}", slot);
	}

	private static string ConstructModelFilePath(string modelName, string file)
	{
		// The path is relative. DictionaryFile resolves it, unlike the thumbnail and photo paths,
		// which are absolute under persistentDataPath.
		return String.Format("Models/{0}/{1}", modelName, file);
	}

	private static string ConstructAchievementsFilePath(string fileName, string file)
	{
		return String.Format("{0}/{1}", fileName, file);
	}

	private static string ConstructModelThumbFilePath(string modelName, int slot)
	{
		// Example: model "car" and slot 2 give "<persistentDataPath>/Models/car/Saves/save_2.png".
		string relFilePath = String.Format("Models/{0}/Saves/save_{1}.png", modelName, slot.ToString());

		return String.Format("{0}/{1}", Application.persistentDataPath, relFilePath);
	}

	public static Texture2D LoadPhoto(string modelName, string photoGuid)
	{
		return LoadPhoto(modelName, photoGuid, false);
	}

	public static Texture2D LoadPhotoThumbnail(string modelName, string photoGuid)
	{
		return LoadPhoto(modelName, photoGuid, true);
	}

	public static void SavePhoto(string modelName, string photoGuid, Texture2D image)
	{
		byte[] bytes = image.EncodeToPNG();
		SavePhoto(modelName, photoGuid, bytes, false);
	}

	public static void SavePhotoThumbnail(string modelName, string photoGuid, Texture2D image, bool isJpeg, int jpegQuality)
	{
		byte[] bytes = (isJpeg) ? image.EncodeToJPG(jpegQuality) : image.EncodeToPNG();
		SavePhoto(modelName, photoGuid, bytes, true);
	}

	public static void DeletePhoto(string modelName, string photoGuid)
	{
		var path = ConstructPhotoFilePath(modelName, photoGuid, false);

		if (File.Exists(path))
		{
			File.Delete(path);
		}

		path = ConstructPhotoFilePath(modelName, photoGuid, true);

		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// Directory.GetDirectories throws if the Models folder under persistentDataPath does not exist
	/// yet.
	/// </summary>
	public static void LoadPhotoMetas(out string[] names, out string[] data)
	{
		var relPath = "Models/";

		var path = String.Format("{0}/{1}", Application.persistentDataPath, relPath);
		var dirs = Directory.GetDirectories(path);

		names = new string[dirs.Length];
		data = new string[dirs.Length];

		for (int i = 0; i < dirs.Length; i++)
		{
			var dir = dirs[i];
			// The model name is taken after the last '/', so each name matches a folder name under
			// Models.
			var name = dir.Substring(dir.LastIndexOf('/')+1);

			names[i] = name;
			data[i] = LoadPhotoMeta(name);
		}
	}

	public static string LoadPhotoMeta(string modelName)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".photos"));

		modelFile.Load();

		return modelFile.GetString("data", "{}");
	}

	public static void SavePhotoMeta(string modelName, string metaData)
	{
		var modelFile = new DictionaryFile(ConstructModelFilePath(modelName, ".photos"));

		modelFile.Load();
		modelFile.SetString("data", metaData);
		modelFile.Save();
	}

	public static string LoadAchievementsMeta(string fileName)
	{
		var achievementsFile = new DictionaryFile(ConstructAchievementsFilePath(fileName, ".al"));
		
		achievementsFile.Load();
		
		return achievementsFile.GetString("data", "{}");
	}
	
	public static void SaveAchievementsMeta(string fileName, string metaData)
	{
		var achievementsFile = new DictionaryFile(ConstructAchievementsFilePath(fileName, ".al"));
		
		achievementsFile.Load();
		achievementsFile.SetString("data", metaData);
		achievementsFile.Save();
	}

	private static Texture2D LoadPhoto(string modelName, string photoGuid, bool thumb)
	{
		var path = ConstructPhotoFilePath(modelName, photoGuid, thumb);
		// A missing file still yields a texture, loaded from an empty byte array, instead of null.
		var bytes = (!File.Exists(path)) ? (new byte[0]) : File.ReadAllBytes(path);

		var result = new Texture2D(4, 4, TextureFormat.RGB24, false);
		result.LoadImage(bytes);
		result.filterMode = FilterMode.Point;
		result.name = String.Format("{0}-{1}", (!thumb) ? "image" : "thumb", photoGuid);
		
		// Forces a full garbage collection after every photo or thumbnail load.
		System.GC.Collect();
		
		return result;
	}

	static void SavePhoto(string modelName, string photoGuid, byte[] bytes, bool thumb)
	{
		var path = ConstructPhotoFilePath(modelName, photoGuid, thumb);
		UnityEngine.Debug.Log(path);
		var dir = Path.GetDirectoryName(path);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}

		File.WriteAllBytes(path, bytes);
	}

	static string ConstructPhotoFilePath(string modelName, string file, bool thumb)
	{
		// Thumbnails live in a Thumbs subfolder beside the full photos and use the same guid file
		// name. DeletePhoto removes both.
		var relFilePath = String.Format("Models/{0}/Photos/{1}{2}.png", modelName, (!thumb) ? string.Empty : "Thumbs/", file);

		return String.Format("{0}/{1}", Application.persistentDataPath, relFilePath);
	}

	public static void SaveProductIndex(ProductIndex pi)
	{
		// The four lists are stored as separate JSON keys and flushed together by a single Write.
		PlayerPrefs.SetString("ProductIndex.BargainInfo", pi.BargainInfoToJson());
		PlayerPrefs.SetString("ProductIndex.ModelInfo", pi.ModelInfoToJson());
		PlayerPrefs.SetString("ProductIndex.PaintInfo", pi.PaintInfoToJson());
		PlayerPrefs.SetString("ProductIndex.StickerInfo", pi.StickerInfoToJson());
		Write();
	}

	public static bool LoadProductIndex(ProductIndex pi)
	{
		// Returns true if any one of the four keys exists. Lists whose key is absent stay empty.
		var result = PlayerPrefs.HasKey("ProductIndex.BargainInfo") ||
					 PlayerPrefs.HasKey("ProductIndex.ModelInfo") ||
					 PlayerPrefs.HasKey("ProductIndex.PaintInfo") ||
					 PlayerPrefs.HasKey("ProductIndex.StickerInfo");
		
		if (result)
		{
			// Lists are cleared first, so loading replaces the entries rather than appending to
			// them.
			pi.bargainInfo.Clear();
			pi.modelInfo.Clear();
			pi.paintInfo.Clear();
			pi.stickerInfo.Clear();

			// The null default makes absent keys skip deserialization below.
			var bj = PlayerPrefs.GetString("ProductIndex.BargainInfo", null);
			var mj = PlayerPrefs.GetString("ProductIndex.ModelInfo", null);
			var pj = PlayerPrefs.GetString("ProductIndex.PaintInfo", null);
			var sj = PlayerPrefs.GetString("ProductIndex.StickerInfo", null);

			if (bj != null)
			{
				pi.bargainInfo.AddRange(JsonMapper.ToObject<List<BargainInfo>>(bj));
			}

			if (mj != null)
			{
				pi.modelInfo.AddRange(JsonMapper.ToObject<List<ModelInfo>>(mj));
			}

			if (pj != null)
			{
				pi.paintInfo.AddRange(JsonMapper.ToObject<List<PaintInfo>>(pj));
			}

			if (sj != null)
			{
				pi.stickerInfo.AddRange(JsonMapper.ToObject<List<StickerInfo>>(sj));
			}
		}

		return result;
	}

	public static void LoadProductFlagsAndCacheStatus(List<ProductDlc> products)
	{
		var newStatuses = new Dictionary<string, ProductDlc.E_NewStatus>();
		var cachedVersions = new Dictionary<string, int>();
		
		// Absent or empty statuses leave an empty map, so no product keeps a stored status.
		var ns = PlayerPrefs.GetString("ProductIndex.NewStatuses", null);
		if (!String.IsNullOrEmpty(ns))
		{
			newStatuses = JsonMapper.ToObject<Dictionary<string, ProductDlc.E_NewStatus>>(ns);
		}

		var cv = PlayerPrefs.GetString("ProductDLCs.CachedVersions", null);
		if (!String.IsNullOrEmpty(cv))
		{
			cachedVersions = JsonMapper.ToObject<Dictionary<string, int>>(cv);
		}
		
		for (var i = 0; i < products.Count; i++)
		{
			// Resets every product first. Since None has no flags, the |= below acts as plain
			// assignment.
			products[i].NewStatus = ProductDlc.E_NewStatus.None;

			if (newStatuses.ContainsKey(products[i].ProductInfo.ProductId))
			{
				products[i].NewStatus |= newStatuses[products[i].ProductInfo.ProductId];
			}
			else if (products[i].ProductInfo.Visible)
			{
				// A visible product with no stored status is flagged NewInCollection. An invisible
				// one stays None.
				products[i].NewStatus |= ProductDlc.E_NewStatus.NewInCollection;
			}

			var cachedVersion = -1;
			if (cachedVersions.ContainsKey(products[i].ProductInfo.ProductId))
			{
				cachedVersion = cachedVersions[products[i].ProductInfo.ProductId];
			}

			// -1 marks a product with no cached version.
			products[i].dlcPackage.cachedVersion = cachedVersion;
		}
	}

	public static void SaveNewStatuses(List<ProductDlc> products)
	{
		var newStatuses = new Dictionary<string, ProductDlc.E_NewStatus>();
		for (var i = 0; i < products.Count; i++)
		{
			// A duplicate ProductId keeps the status of the last product in the list.
			newStatuses[products[i].ProductInfo.ProductId] = products[i].NewStatus;
		}
		
		PlayerPrefs.SetString("ProductIndex.NewStatuses", JsonMapper.ToJson(newStatuses));
		Write();
	}

	static public void ClearNewStatuses()
	{
		PlayerPrefs.DeleteKey("ProductIndex.NewStatuses");
		Write();
	}

	static public void SetProductCachedVersion(string productId, int cachedVersion)
	{
		var cachedVersions = new Dictionary<string, int>();

		var cv = PlayerPrefs.GetString("ProductDLCs.CachedVersions", null);
		if (!String.IsNullOrEmpty(cv))
		{
			cachedVersions = JsonMapper.ToObject<Dictionary<string, int>>(cv);
		}

		// A negative version removes the entry, so GetProductCachedVersion reports -1 for it
		// again.
		if (cachedVersion >= 0)
		{
			cachedVersions[productId] = cachedVersion;
		}
		else
		{
			cachedVersions.Remove(productId);
		}

		// The whole map is read, changed and written back, so each call rewrites every product's
		// entry.
		PlayerPrefs.SetString("ProductDLCs.CachedVersions", JsonMapper.ToJson(cachedVersions));
		Write();
	}

	static public int GetProductCachedVersion(string productId)
	{
		var cachedVersions = new Dictionary<string, int>();

		var cv = PlayerPrefs.GetString("ProductDLCs.CachedVersions", null);
		if (!String.IsNullOrEmpty(cv))
		{
			cachedVersions = JsonMapper.ToObject<Dictionary<string, int>>(cv);
		}

		// -1 when nothing is cached for this product.
		var result = -1;
		if (cachedVersions.ContainsKey(productId))
		{
			result = cachedVersions[productId];
		}

		return result;
	}

	public static void ClearCachedVersions()
	{
		PlayerPrefs.DeleteKey("ProductDLCs.CachedVersions");
		Write();
	}

	private static bool Migrate(int currentVersion, int desiredVersion)
	{
		if (currentVersion == 1)
		{
			// Reads the stored transactions through IAPs and writes them back through the
			// IAPTransactions setter. This re-serializes them, or stores "[]" when IAPs is null.
			IAPTransactions = IAPs ?? new IAP.Transaction[0];

			// In version 1 this key held a JSON object. Example: {"m_Version":5} becomes the
			// string "5", and DLCVersion becomes 5.
			var pii = PlayerPrefs.GetString("ProductIndexVersion", string.Empty);
			if (!string.IsNullOrEmpty(pii))
			{
				JsonData pi = null;
				// Text that is not valid JSON is treated like an object without m_Version, and the
				// key is deleted.
				try { pi = JsonMapper.ToObject(pii); }
				catch(JsonException) { pi = null; }

				if (pi != null && pi.HasValue("m_Version"))
				{
					PlayerPrefs.SetString("ProductIndexVersion", pi["m_Version"].ToString());
					PlayerPrefs.SetInt("DLCVersion", (int)pi["m_Version"]);
				}
				else 
				{
					PlayerPrefs.DeleteKey("ProductIndexVersion");
				}
			}

			currentVersion = 2;
		}
		
		return true;
	}

    /// <summary>
    /// Plain int counters. An absent key reads as 0.
    /// </summary>
    public static int AchievedStars { get { return PlayerPrefs.GetInt("AchievedStars", 0); } set { PlayerPrefs.SetInt("AchievedStars", value); Write(); } }
    public static int TotalStars { get { return PlayerPrefs.GetInt("TotalStars", 0); } set { PlayerPrefs.SetInt("TotalStars", value); Write(); } }

    public static string[] CompletedExperdModels
    {
        // Model names stored as a JSON array. Null is saved as "[]", and no Write follows the
        // setter.
        get { return JsonMapper.ToObject<string[]>(PlayerPrefs.GetString("CompletedExperdModels", "[]")); }
        set
        {
            PlayerPrefs.SetString("CompletedExperdModels", value == null ? "[]" : JsonMapper.ToJson(value));         
        }
    }

    public static string[] UnlockedModels
    {
        get { return JsonMapper.ToObject<string[]>(PlayerPrefs.GetString("UnlockedModels", "[]")); }
        set
        {
            PlayerPrefs.SetString("UnlockedModels", value == null ? "[]" : JsonMapper.ToJson(value));
        }
    }

    public static string CloudTimestamp
    {
        // The default is new DateTime() in this format: fixed-width digits that sort before any
        // real timestamp when compared as strings.
        get { return PlayerPrefs.GetString("CloudTimestamp", new DateTime().ToString("yyyyMMddHHmmssffff")); }
        set { PlayerPrefs.SetString("CloudTimestamp", value); Write(); }
    }

    public static string LocalTimestamp
    {
        get { return PlayerPrefs.GetString("LocalTimestamp", new DateTime().ToString("yyyyMMddHHmmssffff")); }
        set { PlayerPrefs.SetString("LocalTimestamp", value); Write(); }
    }

    public static string getAndroidPath()
    {
        // Uses Unity's Android Java bridge, so it only works in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment");
        AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
        string path = jo.Call<string>("getPath");
        return path;
    }
}

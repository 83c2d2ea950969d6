using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The data layer: saves, options and language, texts, the product index from the stand-in
/// server, vouchers, DLC downloads, and the rules they rest on.
/// </summary>
public partial class DataTests : IDisposable
{
	private readonly string m_Root;

	public DataTests()
	{
		EngineHost.Reset();
		m_Root = Path.Combine(Path.GetTempPath(), "DataTests-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = Path.Combine(m_Root, "persistent");
		Application.temporaryCachePath = Path.Combine(m_Root, "cache");
		ResetSaves();
	}

	partial void ResetSaves();

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(m_Root, true);
	}

	/// <summary>
	/// Points the game at the stand-in server, the folder server/ of the repository.
	/// </summary>
	private static void UseServer([CallerFilePath] string sourceFile = "")
	{
		string repository = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", ".."));
		SetServerUrl("file://" + Path.Combine(repository, "server"));
	}

	private static void SetServerUrl(string url)
	{
		GlobalSettings settings = GlobalSettings.Load(DLC.SERVER_SETTINGS);
		settings.SetString(DLC.SERVER_URL_KEY, url);
		settings.Save();
	}

	[Fact]
	public void TextsAreLookedUpByIdAndAMissingIdShowsItself()
	{
		TextDatabase.Language = GameLanguage.English;

		Assert.Equal("Hammer", TextDatabase.Localize[90002]);
		Assert.Equal("?en?12345678?", TextDatabase.Localize[12345678]);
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
			GameSettings.Changed -= onChanged;
		}

		Assert.Equal(1, changes);
		Assert.True(GameSettings.IsSynchronized);
		Assert.Equal(180.0f, GameSettings.Generic.NextInterstitialAdDelaySeconds);
	}
}

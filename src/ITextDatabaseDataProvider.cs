using UnityEngine;

/// <summary>
/// A source of TextDatabase records for a language.
/// </summary>
public interface ITextDatabaseDataProvider
{
	/// <summary>
	/// With preloadDefaultLanguage, IDs missing from the language are served in the default
	/// language (English). False when the source has no texts for the language.
	/// </summary>
	bool GetRecords(RuntimePlatform platform, GameLanguage language, bool preloadDefaultLanguage, out TextDatabase.Record[] records);

	/// <summary>
	/// Forgets what was read, so the next request reads the source again.
	/// </summary>
	void Invalidate();
}

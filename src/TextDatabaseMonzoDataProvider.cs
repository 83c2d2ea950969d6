using System;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Texts from the game's server ("Texts/{id}.txt", the format of the bundled texts). Without a
/// server nothing is fetched and the bundled texts serve.
/// </summary>
public class TextDatabaseMonzoDataProvider : TextDatabaseCloudDataProviderBase
{
	public TextDatabaseMonzoDataProvider(bool storeDiffOnly) : base(storeDiffOnly)
	{
	}

	protected override Coroutine FetchRecords(string id, long crc, Action<TextDatabase.Record[], long> callback)
	{
		string url = DLC.GetTextsUrl(id);
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}

		return Coroutines.Start(FetchRecords_Coroutine(url, crc, callback), true);
	}

	/// <summary>
	/// Hands over the texts only when their checksum differs from crc, the one of the stored
	/// texts.
	/// </summary>
	private static IEnumerator FetchRecords_Coroutine(string url, long crc, Action<TextDatabase.Record[], long> callback)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			yield return null;
		}

		if (!string.IsNullOrEmpty(www.error) || www.bytes.Length == 0)
		{
			callback(null, crc);
			yield break;
		}

		long newCrc;
		using (SHA1 sha1 = SHA1.Create())
		{
			newCrc = BitConverter.ToInt64(sha1.ComputeHash(www.bytes), 0);
		}

		callback(newCrc == crc ? null : TextDatabaseLocalDataProvider.Parse(www.text), newCrc);
	}
}

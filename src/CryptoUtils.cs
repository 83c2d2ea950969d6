using System;
using System.Security.Cryptography;
using System.Text;

public static class CryptoUtils
{
	/// <summary>
	/// Lower-case hex of the SHA-1 of the UTF-8 bytes.
	/// </summary>
	public static string CalcSHA1Hash(string input)
	{
		using (SHA1 sha1 = SHA1.Create())
		{
			byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				builder.Append(b.ToString("x2"));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// The UTF-8 bytes mixed with the key and written as Base64. The same text and key always give
	/// the same result, so encrypted preference keys can be looked up.
	/// </summary>
	public static string ToBase64(string plain, string key)
	{
		return Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(plain ?? string.Empty), key));
	}

	/// <summary>
	/// Reverses ToBase64 with the same key; an empty string stays empty.
	/// </summary>
	public static string FromBase64(string encoded, string key)
	{
		if (string.IsNullOrEmpty(encoded))
			return string.Empty;

		return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(encoded), key));
	}

	private static byte[] Mix(byte[] data, string key)
	{
		byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
		if (keyBytes.Length == 0)
			return data;

		for (int i = 0; i < data.Length; i++)
		{
			data[i] ^= keyBytes[i % keyBytes.Length];
		}
		return data;
	}
}

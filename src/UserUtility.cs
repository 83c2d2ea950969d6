/*
 * Checks a user name or password against a character pattern and a length range, and reports the
 * first rule broken as an E_CredentialsFormatError; both public checks share one private routine.
 */
using System.Text.RegularExpressions;

public enum E_CredentialsFormatError
{
	Valid,
	TooShort,
	TooLong,
	InvalidCharacters,
}

public enum E_UserAcctKind
{
	Normal,
}

/// <summary>
/// Format rules for the user name and password a player types.
/// </summary>
public static class UserUtility
{
	private const int USERNAME_MIN_LENGTH = 3;
	private const int USERNAME_MAX_LENGTH = 20;
	private const int PASSWORD_MIN_LENGTH = 6;
	private const int PASSWORD_MAX_LENGTH = 32;

	/// <summary>
	/// Letters, digits, '_', '-' and '.' only.
	/// </summary>
	public static E_CredentialsFormatError HasUsernameValidFormat(string username, E_UserAcctKind kind)
	{
		return CheckFormat(username, USERNAME_MIN_LENGTH, USERNAME_MAX_LENGTH, "^[0-9a-zA-Z_.-]*$");
	}

	/// <summary>
	/// Any printable ASCII character.
	/// </summary>
	public static E_CredentialsFormatError HasPasswordValidFormat(string password)
	{
		return CheckFormat(password, PASSWORD_MIN_LENGTH, PASSWORD_MAX_LENGTH, "^[\\x21-\\x7E]*$");
	}

	private static E_CredentialsFormatError CheckFormat(string text, int minLength, int maxLength, string pattern)
	{
		// Null counts as empty, which matches either pattern and so comes back as TooShort.
		text = text ?? string.Empty;

		// Characters are checked before length, so "a!" gives InvalidCharacters rather than
		// TooShort, while a 25-letter name passes this step and gives TooLong.
		if (!Regex.IsMatch(text, pattern))
			return E_CredentialsFormatError.InvalidCharacters;

		if (text.Length > maxLength)
			return E_CredentialsFormatError.TooLong;

		if (text.Length < minLength)
			return E_CredentialsFormatError.TooShort;

		return E_CredentialsFormatError.Valid;
	}
}

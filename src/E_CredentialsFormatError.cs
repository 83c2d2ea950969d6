public enum E_CredentialsFormatError
{
	Valid,
	TooShort,
	TooLong,
	InvalidCharacters,
}

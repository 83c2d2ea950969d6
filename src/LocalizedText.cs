using System;

/// <summary>
/// A text ID of TextDatabase, kept as a field of components.
/// </summary>
[Serializable]
public struct LocalizedText
{
	[LocalizedTextID]
	public int TextID;

	public static explicit operator int(LocalizedText text)
	{
		return text.TextID;
	}
}

public static class MiscUtils
{
	/// <summary>
	/// One shared generator, so values drawn in quick succession still differ.
	/// </summary>
	public static readonly System.Random SysRandom = new System.Random();
}

namespace ModelElements
{
	/// <summary>
	/// How a part or group is drawn: as itself, as a see-through ghost of where it fits, or not at all.
	/// </summary>
	public enum E_ShowStyle
	{
		Normal,
		Ghost,
		Hide,
	}
}

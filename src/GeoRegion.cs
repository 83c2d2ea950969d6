/// <summary>
/// Region whose date and time formats are used.
/// </summary>
public enum GeoRegion
{
	Europe,
	America,
}

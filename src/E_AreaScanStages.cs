/// <summary>
/// What the part selector's area scan is prepared for: nothing special, the model being assembled,
/// or the finished model being animated.
/// </summary>
public enum E_AreaScanStages
{
	None = 0,
	ModelAssembly,
	ModelAnimation,
}

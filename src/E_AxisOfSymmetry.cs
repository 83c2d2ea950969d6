/// <summary>
/// Picks one coordinate axis or None, with implicit values 0 to 3.
/// </summary>
public enum E_AxisOfSymmetry
{
	None,
	AxisX,
	AxisY,
	AxisZ,
}

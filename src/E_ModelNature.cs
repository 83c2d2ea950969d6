/// <summary>
/// Where a model comes from: built into the scene or downloaded as a DLC package. None for
/// products that are no model.
/// </summary>
public enum E_ModelNature
{
	None,
	CookedIn,
	Downloadable,
}

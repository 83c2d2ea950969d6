/// <summary>
/// The gameplay part of the game settings: sky domes and predefined photo orbits per model.
/// </summary>
public class GameplaySettings
{
	/// <summary>
	/// A sky dome package and the models it may be shown with.
	/// </summary>
	public class DomeSpec
	{
		public string DomeName;
		public string[] SupportedModels;
	}

	/// <summary>
	/// A struct, so a failed search gives an empty spec rather than null.
	/// </summary>
	public struct OrbitSpec
	{
		public string SupportedModel;
		public OrbitData[] Data;
	}

	public DomeSpec[] Domes = new DomeSpec[0];
	public OrbitSpec[] Orbits = new OrbitSpec[0];
}

/// <summary>
/// Difficulty of a model kit, written to the product index by name.
/// </summary>
public enum E_Difficulty
{
	Easy,
	Medium,
	Hard,
}

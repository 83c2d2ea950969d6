/// <summary>
/// How an input controller or GUI view lets events through to the ones after it. Opaque blocks
/// everything, SemiTransparent blocks only what it handled, Transparent never blocks.
/// </summary>
public enum E_InputOpacity
{
	Opaque,
	Transparent,
	SemiTransparent,
}

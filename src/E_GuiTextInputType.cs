/// <summary>
/// The kind of text a GUI text input is for.
/// </summary>
public enum E_GuiTextInputType
{
	Normal,
	AlphaNumeric,
	Numeric,
	Password,
	Email,
	Username,
}

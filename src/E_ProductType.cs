/// <summary>
/// Kind of a shop product. Each kind is one bit, so kinds combine as flags; None in a filter means
/// any kind.
/// </summary>
[System.Flags]
public enum E_ProductType
{
	None	= 0,
	Model	= 0x01,
	Paint	= 0x02,
	Sticker	= 0x04,
	Bargain	= 0x08,
	JinBi	= 0x10,
}

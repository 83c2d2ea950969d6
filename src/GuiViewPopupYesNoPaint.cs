/// <summary>
/// The yes/no popup of the paint and sticker shops (remove paint, paint all, remove stickers) and
/// of the disassembly question; its own view, with the behaviour of every yes/no popup.
/// </summary>
public class GuiViewPopupYesNoPaint : GuiViewPopupYesNo
{
}

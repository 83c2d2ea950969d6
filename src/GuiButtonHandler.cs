/// <summary>
/// Handler of a button's Pressed and Released events.
/// </summary>
public delegate void GuiButtonHandler(GuiButton button);

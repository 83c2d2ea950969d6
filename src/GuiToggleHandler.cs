/// <summary>
/// Handler of a toggle's ValueChanged event.
/// </summary>
public delegate void GuiToggleHandler(GuiToggle toggle);

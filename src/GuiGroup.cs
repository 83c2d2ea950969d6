using UnityEngine;

/// <summary>
/// A plain container of widgets.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiGroup")]
public class GuiGroup : GuiWidget
{
}

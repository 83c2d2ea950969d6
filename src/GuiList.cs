using UnityEngine;

/// <summary>
/// A list laid out in its rect, with no scrolling.
/// </summary>
[AddComponentMenu("Gui/Widget/GuiList")]
public class GuiList : GuiCoreList
{
}

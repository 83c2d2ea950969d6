/*
 * Plain GuiMenu with no added behaviour, listed under Gui/Menu in the component menu.
 */
using UnityEngine;

[AddComponentMenu("Gui/Menu/GuiMenuSimple")]
public class GuiMenuSimple : GuiMenu
{
	public GuiMenuSimple()
	{
	}
}

/*
 * Product shop item whose base enable and disable hooks do nothing.
 */
using UnityEngine;
public sealed class GuiProductItemShop : GuiProductItemBase
{
	protected override void BaseOnEnable() { }

	protected override void BaseOnDisable() { }
}

using UnityEngine;

/// <summary>
/// A yes/no popup shown beside the item it asks about: its root is centred on initPosition (canvas points).
/// </summary>
public sealed class GuiViewPopupYesNoGoToTheShop : GuiViewPopupYesNo
{
	public Vector2 initPosition;

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (Root.GuiTransform.Position.center != initPosition)
		{
			Root.GuiTransform.MoveCenterTo(initPosition.x, initPosition.y);
		}
	}
}

using UnityEngine;

/// <summary>
/// The box screen ("Screen_Box"), shown while the model's box is open: a tap on the screen that no button
/// took goes to the box (its lid and bags).
/// </summary>
public class GuiMenuBox : GuiMenuSimple
{
	public static GuiMenuBox gmb;

	/// <summary>
	/// Takes the model apart back into its box as the game mode's Disassemble does (the daily challenge starts from a
	/// boxed model). It starts from the game mode, as that button does: a reset that leaves the box view puts the box
	/// away before its cover can close.
	/// </summary>
	public void chaixiemodel()
	{
		Game.Instance.OpenGameMode();
		Coroutines.Start(Frontend.GetView<GuiMenuGameMode>()._DisassembleModel());
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		gmb = this;
	}

	protected override void OnDeinitialize()
	{
		if (gmb == this)
		{
			gmb = null;
		}

		base.OnDeinitialize();
	}

	protected override void OnHandleEvent()
	{
		base.OnHandleEvent();

		GuiEvent evt = GuiEvent.Current;

		if (evt.Used || evt.EventType != GuiEvent.Type.TouchEnd)
		{
			return;
		}

		Game game = Game.Instance;

		if (game == null || game.Model == null || !game.Model.hasBox)
		{
			return;
		}

		// The touch's end is left unused: it goes on to the camera input, which took the touch's start.
		game.Model.Box.TouchHitTest(((TouchEvent)evt.InputEvent).Position);
	}
}

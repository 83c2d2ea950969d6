using System;

/// <summary>
/// A yes/no popup that also raises WaitForUserResponse with the answer; its listeners stay subscribed.
/// </summary>
public class GuiViewPopupYesNoWithCallback : GuiViewPopupYesNo
{
	public event Action<bool> WaitForUserResponse;

	internal override void OnAnswered(bool result)
	{
		base.OnAnswered(result);

		if (WaitForUserResponse != null)
		{
			WaitForUserResponse(result);
		}
	}
}

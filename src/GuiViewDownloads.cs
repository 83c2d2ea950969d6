/// <summary>
/// The downloads indicator of the hub.
/// </summary>
public sealed class GuiViewDownloads : GuiView
{
	/// <summary>
	/// Takes the rest pose of every animated element of the view, so its animations start from there.
	/// </summary>
	public void InitializeAnims()
	{
		foreach (GuiTransformInterpolator interpolator in GetComponentsInChildren<GuiTransformInterpolator>(true))
		{
			if (!interpolator.initialized)
			{
				interpolator.Initialize();
			}
		}
	}
}

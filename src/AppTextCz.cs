/// <summary>
/// Text IDs of the hints the game shows by number.
/// </summary>
public class AppTextCz
{
	public enum Cz
	{
		CAMERA_PAN_5001 = 5001,
		CAMERA_PINCH_POSSIBLE_5007 = 5007,
	}
}

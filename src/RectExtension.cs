using UnityEngine;

public static class RectExtension
{
	/// <summary>
	/// The rect shrunk by the amount on every side, keeping its centre; e.g. (0, 0, 100, 50) deflated by 10
	/// is (10, 10, 80, 30).
	/// </summary>
	public static Rect Deflate(this Rect rect, float amount)
	{
		return new Rect(rect.x + amount, rect.y + amount, rect.width - 2f * amount, rect.height - 2f * amount);
	}
}

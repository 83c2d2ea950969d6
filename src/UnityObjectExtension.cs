/// <summary>
/// Plain reference tests on engine objects that skip the engine's "destroyed equals null" rule.
/// </summary>
public static class UnityObjectExtension
{
	public static bool FastIsNull(this UnityEngine.Object obj)
	{
		return ReferenceEquals(obj, null);
	}

	public static bool FastEquals(this UnityEngine.Object obj, UnityEngine.Object other)
	{
		return ReferenceEquals(obj, other);
	}
}

/// <summary>
/// A predefined camera orbit as the gameplay settings list it: Single[0] is the yaw, Single[1]
/// the pitch and Single[2], when present, the zoom factor.
/// </summary>
public struct OrbitData
{
	public float[] Single;
}

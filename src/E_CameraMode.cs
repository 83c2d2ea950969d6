/// <summary>
/// Four camera modes with explicit values from 0 through 3.
/// </summary>
public enum E_CameraMode
{
	ShelfPan = 0,
	Hub = 1,
	BoxView = 2,
	Orbit = 3,
}

/// <summary>
/// The background of the game camera, named by its texture.
/// </summary>
public class CameraBackground
{
	public string BackgroundTextureName { get; set; }
}

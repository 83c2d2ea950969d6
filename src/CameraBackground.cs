using UnityEngine;

/// <summary>
/// What the game camera shows behind the model: a texture, named as the backgrounds and the saves
/// name it, or the live picture of the device's camera.
/// </summary>
public class CameraBackground : MonoBehaviour
{
	string	m_TextureName;
	bool	m_LiveBackgroundOn;

	public Texture BackgroundTexture { get; private set; }

	/// <summary>
	/// Setting the name loads the texture of that name.
	/// </summary>
	public string BackgroundTextureName
	{
		get { return m_TextureName; }
		set
		{
			m_TextureName = value;
			BackgroundTexture = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(Texture)) as Texture;
		}
	}

	public bool IsLiveBackgroundOn()
	{
		return m_LiveBackgroundOn;
	}

	/// <summary>
	/// Shows the device camera's picture instead of the texture, or the texture again.
	/// </summary>
	public void TurnOnLiveBackground(bool on, bool immediately)
	{
		m_LiveBackgroundOn = on;
	}
}

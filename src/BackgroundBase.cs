using UnityEngine;

/// <summary>
/// A background of the photo studio: a picture behind the model (plane) or a dome around it
/// (model). It registers with the studio's background manager when it wakes.
/// </summary>
public class BackgroundBase : MonoBehaviour
{
	public enum E_Category
	{
		E_CPlane,
		E_CModel,
	}

	[SerializeField]
	private int m_Id;

	[SerializeField]
	private E_Category m_Category;

	/// <summary>
	/// The texture the camera background shows, by its full name.
	/// </summary>
	[SerializeField]
	private string m_TextureFullName;

	[SerializeField]
	private Texture2D m_TextureGui;

	public int id
	{
		get { return m_Id; }
	}

	public E_Category category
	{
		get { return m_Category; }
	}

	public string textureFullName
	{
		get { return m_TextureFullName; }
	}

	/// <summary>
	/// The thumbnail of the background lists.
	/// </summary>
	public Texture2D textureGui
	{
		get { return m_TextureGui; }
	}

	void Awake()
	{
		// Registers only if the studio already exists at Awake.
		if (PhotoStudio.Instance != null)
		{
			PhotoStudio.Instance.backgroundManager.RegisterBackground(this);
		}
	}

	void OnDestroy()
	{
		if (PhotoStudio.Instance != null)
		{
			PhotoStudio.Instance.backgroundManager.UnregisterBackground(this);
		}
	}
}

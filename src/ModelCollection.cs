/*
 * Singleton holding the model collection view; it starts hidden, and Show toggles its GameObject
 * while tracking visibility in isShown.
 */
using UnityEngine;

public class ModelCollection : MonoBehaviour
{
	public static ModelCollection Instance { get; private set; }
	public bool isShown { get; private set; }

	private void Awake()
	{
		// Any later duplicate destroys itself.
		if( Instance )
		{
			Destroy( gameObject );
			return;
		}

		Instance = this;
		Show( false );
	}

	void Start()
	{

	}

	private void OnDestroy()
	{
		if( Instance == this )
			Instance = null;
	}

	public void Show( bool show )
	{
		isShown = show;
		gameObject.SetActive( show );
	}
}

using UnityEngine;

public class taozhuang5 : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Clicking this object hides its direct parent, so the script must sit on a child of the panel
	/// it closes.
	/// </summary>
	void OnMouseUp (){
		
		transform.parent.GetComponent<Transform>().gameObject.SetActive(false);
	}
}
